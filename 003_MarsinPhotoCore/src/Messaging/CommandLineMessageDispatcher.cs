using System;

namespace Mars.inPhoto.Core.Messaging
{
    internal class CommandLineMessageDispatcher : ICommandLineMessageDispatcher, IService
    {
        private readonly Lazy<IMessageHandler> handler;
        private readonly Lazy<Profiles.IProfilesService> profilesService;

        public CommandLineMessageDispatcher(Lazy<IMessageHandler> handler, Lazy<Profiles.IProfilesService> profilesService)
        {
            this.handler = handler;
            this.profilesService = profilesService;
        }

        /// <summary>
        /// The checks run in a fixed order: activate, apply profile, window mode, TWAIN mode, then
        /// shutdown last so the other steps run first.
        /// </summary>
        public void Dispatch(CommandLineMessage message)
        {
            // A shutdown request never activates the window, even when activation is also asked
            // for.
            if (message.CmdLine.Activate && !message.CmdLine.Shutdown)
            {
                handler.Value.Activate();
            }

            if (!String.IsNullOrEmpty(message.CmdLine.Profile))
            {
                profilesService.Value.Apply(message.CmdLine.Profile);
            }

            if (message.CmdLine.WindowMode != CommandLine.WindowMode.Default)
            {
                bool isCompact = message.CmdLine.WindowMode == CommandLine.WindowMode.Compact;
                handler.Value.SetCompactMode(isCompact);
            }

            // TWAIN mode is set only when activation was not requested.
            if (message.CmdLine.Twain && !message.CmdLine.Activate)
            {
                handler.Value.SetTwainMode();
            }

            if (message.CmdLine.Shutdown)
            {
                handler.Value.Shutdown();
            }
        }
    }
}
