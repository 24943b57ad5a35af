/*
 * Contract for passing a received CommandLineMessage to whatever acts on it.
 */
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Messaging
{
    internal interface ICommandLineMessageDispatcher
    {
        void Dispatch(CommandLineMessage message);
    }
}
