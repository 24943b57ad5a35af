/*
 * Carries messages between instances of the application over a named channel keyed by the global
 * app name. The instance that calls Start serves that name and routes command lines to the
 * dispatcher, CLI queries to its own isCli flag and log lines to the log handler. Other instances
 * check whether that server is running and send through a new Client on each call. SendCommandLine
 * chooses its path by IsStarted, so Start and Stop decide whether a command line is handled here
 * or forwarded.
 */
using Mars.Common.Logging;
using Mars.Common.Messaging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Profiles;

namespace Mars.inPhoto.Core.Messaging
{
    /// <summary>
    /// Carries no data: the server picks the handler by this type and answers with an
    /// IsCliResponse.
    /// </summary>
    internal class IsCliRequest
    {
    }

    internal class IsCliResponse
    {
        public bool IsCli { get; set; }
    }

    internal class CommandLineMessage
    {
        public CommandLineParameters CmdLine { get; set; }
    }

    internal class LogMessage
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Writes lines that other instances send through SendLogMessage into this instance's log,
    /// prefixed to mark where they came from.
    /// </summary>
    internal class LogMessageHandler : ILogMessageHandler, IService
    {
        public void HandleLogMessage(LogMessage message)
        {
            Log.InfoFormat("FROM CLIENT: {0}", message.Message);
        }
    }

    internal class InphotoMessenger : IInphotoMessenger, IMessageListener, IService
    {
        private readonly bool isCli;
        private readonly ICommandLineMessageDispatcher commandLineDispatcher;
        private readonly ILogMessageHandler logMessageHandler;
        private Server server;

        public string PipeName { get; }

        /// <summary>
        /// True only between a successful Start and Stop, because Start clears the field again if
        /// the server fails to start.
        /// </summary>
        public bool IsStarted => server != null;

        public InphotoMessenger(string globalAppName, bool isCli,
            ICommandLineMessageDispatcher commandLineDispatcher, ILogMessageHandler logMessageHandler)
        {
            this.isCli = isCli;
            this.commandLineDispatcher = commandLineDispatcher;
            this.logMessageHandler = logMessageHandler;

            PipeName = globalAppName;
        }

        public Maybe<bool> IsSecondaryInstance()
        {
            return GetClient().IsServerRunning();
        }

        /// <summary>
        /// The instance that runs the server hands its own command line straight to the
        /// dispatcher, on the calling thread, so it is applied before the message loop starts.
        /// </summary>
        public void SendCommandLine(CommandLineParameters cmdLine)
        {
            if (IsStarted)
                commandLineDispatcher.Dispatch(new CommandLineMessage { CmdLine = cmdLine });
            else
                GetClient().Send(new CommandLineMessage { CmdLine = cmdLine });
        }

        public bool RequestIsCli()
        {
            // Blocks until the server replies, and the reply carries the isCli flag of the serving
            // instance, not this one's.
            return GetClient()
                .SendAndReceive<IsCliRequest, IsCliResponse>(new IsCliRequest())
                .IsCli;
        }

        public void SendLogMessage(string message)
        {
            GetClient().Send(new LogMessage { Message = message });
        }

        private Client GetClient()
        {
            return new Client(PipeName);
        }

        public void Start()
        {
            server = new Server(PipeName);
            // All handlers are registered before the server starts, so every message type it can
            // receive already has a route.
            server.RegisterMessageHandler<CommandLineMessage>(commandLineDispatcher.Dispatch);
            server.RegisterMessageHandler<IsCliRequest, IsCliResponse>(_ => HandleCliRequest());
            server.RegisterMessageHandler<LogMessage>(logMessageHandler.HandleLogMessage);
            // After a failed start IsStarted is false again, so the command line goes to the
            // instance that serves the name.
            try { server.Start(); } catch { server = null; throw; }
        }

        private IsCliResponse HandleCliRequest()
        {
            return new IsCliResponse { IsCli = isCli };
        }

        public void Stop()
        {
            server?.Stop();
            server = null;
        }
    }
}
