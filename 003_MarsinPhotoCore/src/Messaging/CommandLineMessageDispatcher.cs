using System;
using System.Reactive.Concurrency;

namespace Mars.inPhoto.Core.Messaging
{
    internal class CommandLineMessageDispatcher : ICommandLineMessageDispatcher, IService
    {
        private readonly Lazy<IMessageHandler> handler;
        private readonly Lazy<Profiles.IProfilesService> profilesService;
        private readonly Lazy<IScheduler> uiScheduler;

        public CommandLineMessageDispatcher(Lazy<IMessageHandler> handler, Lazy<Profiles.IProfilesService> profilesService, Lazy<IScheduler> uiScheduler)
        {
            this.handler = handler;
            this.profilesService = profilesService;
            this.uiScheduler = uiScheduler;
        }

        /// <summary>
        /// The checks run in a fixed order: activate, apply profile, window mode, TWAIN mode, then
        /// capture, then shutdown last so the other steps run first. They run on the UI thread: a
        /// forwarded message arrives on the channel's thread.
        /// </summary>
        public void Dispatch(CommandLineMessage message)
        {
            uiScheduler.Value.Schedule(() => DispatchNow(message));
        }

        private void DispatchNow(CommandLineMessage message)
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

            if (message.CmdLine.Capture)
            {
                handler.Value.Capture(message.CmdLine.Source);
            }

            if (message.CmdLine.Shutdown)
            {
                handler.Value.Shutdown();
            }
        }
    }
}
