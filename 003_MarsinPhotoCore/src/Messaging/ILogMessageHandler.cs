/*
 * Contract for handling a LogMessage that arrives through the messaging channel.
 */
namespace Mars.inPhoto.Core.Messaging
{
    internal interface ILogMessageHandler
    {
        void HandleLogMessage(LogMessage message);
    }
}
