using System;
using System.Reactive.Concurrency;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Status updates from any thread are marshalled to the UI scheduler before they reach the main
    /// form.
    /// </summary>
    internal class StatusService : IStatusService, IService
    {
        private readonly Lazy<IMainForm> mainForm;
        private readonly Lazy<IScheduler> uiScheduler;

        public StatusService(Lazy<IMainForm> mainForm, Lazy<IScheduler> uiScheduler)
        {
            this.mainForm = mainForm;
            this.uiScheduler = uiScheduler;
        }
        
        public void Update(Func<string> status)
        {
            // The text delegate is evaluated on the UI scheduler, not on the caller's thread. Both
            // Lazy values are first resolved on the first Update.
            // The console program has no window: its status goes to the log.
            if (Mars.Common.AppInfo.IsCli)
                Mars.Common.Logging.Log.Info(status());
            else
                this.uiScheduler.Value.Schedule(() => this.mainForm.Value.UpdateStatus(status()));
        }
    }
}
