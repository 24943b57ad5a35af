/*
 * Connects speech commands and the countdown informant to the UI. AddCountDownControl places a
 * hidden countdown control on the parent, centred on the anchor's bottom edge. It must run before
 * Start, RunInformant or ResetInformant, which all use that control. Start initialises the control
 * with the scheduler and, when speech recognition is available, subscribes to three command
 * events. Each event is moved onto the scheduler, filtered by the handler's matching enabled flag,
 * logged, shown as status text and then executed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.Voice;

namespace Mars.inPhoto.Core.Services
{
    internal class VoiceService : IVoiceService, IService
    {
        private readonly Lazy<IUICommandsHandler> commandsHandler;
        private readonly IStatusService status;
        private readonly IScheduler scheduler;
        /// <summary>
        /// Null until AddCountDownControl runs.
        /// </summary>
        private InformantCountdownControl countDown;

        public VoiceService(Lazy<IUICommandsHandler> commandsHandler, IStatusService status, IScheduler scheduler)
        {
            this.commandsHandler = commandsHandler;
            this.status = status;
            this.scheduler = scheduler;
        }

        public void AddCountDownControl(Control parent, Control anchorControl)
        {
            this.countDown = new InformantCountdownControl();
            this.countDown.Hide();

            Action updateLocation = () =>
            {
                // Example: anchor Left 100 and Width 400 with countdown Width 200 give x = 100 +
                // 100 = 200; anchor Top 50 and Height 300 with countdown Height 40 and bottom
                // margin 10 give y = 300. Integer division truncates odd differences.
                var location = new Point(anchorControl.Left + (anchorControl.Width - this.countDown.Width) / 2, anchorControl.Top + anchorControl.Height - this.countDown.Height - this.countDown.Margin.Bottom);
                this.countDown.Location = location;
            };
            updateLocation();

            parent.Controls.Add(this.countDown);
            this.countDown.BringToFront();
            // Only a resize of the anchor re-centres the countdown; a move of the anchor without a
            // resize leaves it where it was.
            anchorControl.Resize += (s, e) =>
            {
                updateLocation();
            };
        }

        public void Start()
        {
            this.countDown.Initialize(this.scheduler);

            this.SubscribeToVoiceEvents();
        }
        
        private void SubscribeToVoiceEvents()
        {
            // Without speech recognition nothing is subscribed and InPhotoCommandListener.Instance
            // is not accessed.
            if (!InPhotoCommandListener.SpeechRecognitionAvailable)
            {
                return;
            }

            // The enabled check sits after ObserveOn, so it reads the handler on the scheduler at
            // the moment each event arrives. The Lazy handler is first resolved there. Subscribe's
            // return values are not stored.
            var captureToTwain = Observable.
                FromEventPattern<EventArgs<string>>(
                    h => InPhotoCommandListener.Instance.CaptureToTwain += h,
                    h => InPhotoCommandListener.Instance.CaptureToTwain -= h).
                ObserveOn(this.scheduler).
                Where(_ => this.commandsHandler.Value.IsCaptureToTwainEnabled);
            captureToTwain.Subscribe(e =>
            {
                Log.Info("Invoking voice command: CaptureToTwain");
                // The status text is the event's own data, read when StatusService.Update
                // evaluates the delegate.
                this.status.Update(() => e.EventArgs.Data);
                this.commandsHandler.Value.CaptureToTwain();
            });

            var captureToFile = Observable.FromEventPattern<EventArgs<string>>(
                h => InPhotoCommandListener.Instance.CaptureToFile += h,
                h => InPhotoCommandListener.Instance.CaptureToFile -= h).
                ObserveOn(this.scheduler).
                Where(_ => this.commandsHandler.Value.IsCaptureToFileEnabled);
            captureToFile.Subscribe(e =>
            {
                Log.Info("Invoking voice command: CaptureToFile");
                this.status.Update(() => e.EventArgs.Data);
                this.commandsHandler.Value.CaptureToFile();
            });

            var updateAeAf = Observable.FromEventPattern<EventArgs<string>>(
                h => InPhotoCommandListener.Instance.UpdateAeAf += h,
                h => InPhotoCommandListener.Instance.UpdateAeAf -= h).
                ObserveOn(this.scheduler).
                Where(_ => this.commandsHandler.Value.IsUpdateAeAfEnabled);
            updateAeAf.Subscribe(e =>
            {
                Log.Info("Invoking voice command: UpdateAeAf");
                this.status.Update(() => e.EventArgs.Data);
                this.commandsHandler.Value.UpdateAeAf();
            });

            Log.Debug("Application is listening to voice commands");
        }

        public void RunInformant()
        {
            Log.DebugFormat("RunInformant(): Available={0}, Enabled={1}", Informant.Available, Informant.Enabled);
            // Nothing happens unless the informant is both available and enabled, so the countdown
            // stays hidden otherwise.
            if (Informant.Available && Informant.Enabled)
            {
                Log.DebugFormat("RunInformant(): starting");
                this.status.Update(() => "Attention. Look into the camera. Shooting.");

                this.countDown.Show();
                Informant.Instance.Execute();

                // Clears the status once Execute has returned; the countdown stays visible until
                // ResetInformant hides it.
                this.status.Update(() => "");
                Log.DebugFormat("RunInformant(): executed");
            }
        }

        public void ResetInformant()
        {
            Log.DebugFormat("ResetInformant(): Available={0}, Enabled={1}", Informant.Available, Informant.Enabled);
            if (Informant.Available && Informant.Enabled)
            {
                // Hide and Reset run under the same condition as RunInformant, so a shown
                // countdown is hidden only while the informant is still available and enabled.
                this.countDown.Hide();
                Informant.Instance.Reset();
                Log.DebugFormat("ResetInformant(): executed");
            }
        }
    }
}
