/*
 * Messaging between running instances: it reports whether this process is a secondary instance as
 * a Maybe that may hold no answer, forwards command-line parameters and log text, and says whether
 * the request is a CLI one.
 */
using Mars.Common.Messaging;
using Mars.Common.Messaging.MessageQueue;
using Mars.Common.Tools;
using Mars.inPhoto.Core.CommandLine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mars.inPhoto.Core.Messaging
{
    public interface IInphotoMessenger : IMessageListener, IService
    {
        Maybe<bool> IsSecondaryInstance();
        void SendCommandLine(CommandLineParameters cmdLine);
        bool RequestIsCli();
        void SendLogMessage(string message);
    }
}
