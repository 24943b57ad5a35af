/*
 * Runs time-lapse capture from a small window that is built on the first Show and kept afterwards.
 * Start saves the spinner's interval to settings, resets the counter and starts a WinForms timer
 * whose ticks call CaptureToFile on the capture commands. Stop, the same button, or closing the
 * window halts the timer. The controls and timer exist only after CreateForm, so StartStop, Stop
 * and OnTick are reachable only through the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Tlc
{
    /// <summary>
    /// Time-lapse capture window: captures to file every TlcInterval seconds from Start until
    /// Stop or until the window is closed. A tick that comes while capturing is not possible is
    /// skipped.
    /// </summary>
    internal class TimeLapseCaptureUI : ITimeLapseCaptureUI, IService
    {
        /// <summary>
        /// Lazy, so the capture commands and the main window are resolved at first use rather than
        /// at construction.
        /// </summary>
        private readonly Lazy<ICaptureCommandsHandler> commands;
        private readonly Lazy<Form> mainForm;
        private Form form;
        private NumericUpDown spinInterval;
        private Button btnStartStop;
        private Label lblCaptured;
        private Timer timer;
        private int captured;

        public TimeLapseCaptureUI(Lazy<ICaptureCommandsHandler> commands, Lazy<Form> mainForm)
        {
            this.commands = commands;
            this.mainForm = mainForm;
        }

        public void Show()
        {
            if (form == null)
                CreateForm();
            // The stored interval is clamped to the spinner's range of 1 to 86400, as
            // NumericUpDown throws on an out-of-range Value.
            spinInterval.Value = Math.Max(spinInterval.Minimum, Math.Min(spinInterval.Maximum, Settings.Default.TlcInterval));
            form.Show(mainForm.Value);
            form.Activate();
        }

        private void StartStop()
        {
            if (timer.Enabled)
            {
                Stop();
                return;
            }
            Settings.Default.TlcInterval = (int)spinInterval.Value;
            Settings.Default.Save();
            captured = 0;
            lblCaptured.Text = "Captured: 0";
            // Seconds to milliseconds; the largest value, 86400, gives 86,400,000, well within
            // int.
            timer.Interval = Settings.Default.TlcInterval * 1000;
            timer.Start();
            // Locked while running, so the shown interval is the one the timer uses.
            spinInterval.Enabled = false;
            btnStartStop.Text = "Stop";
            Log.InfoFormat("Time lapse capture started, every {0} s", Settings.Default.TlcInterval);
        }

        private void Stop()
        {
            if (timer.Enabled)
                Log.InfoFormat("Time lapse capture stopped after {0} captures", captured);
            timer.Stop();
            spinInterval.Enabled = true;
            btnStartStop.Text = "Start";
        }

        private void OnTick()
        {
            if (!commands.Value.IsCaptureToFileEnabled)
                return;
            // Counted before CaptureToFile is called, so the count is of captures requested; ticks
            // skipped above are not counted.
            captured++;
            lblCaptured.Text = "Captured: " + captured;
            commands.Value.CaptureToFile();
        }

        private void CreateForm()
        {
            form = new Form
            {
                Text = Resources.Main_TimeLapseCapture,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(260, 100)
            };
            var lblInterval = new Label { Text = "Interval, s", Location = new Point(12, 15), AutoSize = true };
            spinInterval = new NumericUpDown { Location = new Point(120, 12), Width = 120, Minimum = 1, Maximum = 86400 };
            btnStartStop = new Button { Text = "Start", Location = new Point(12, 60), Width = 90 };
            lblCaptured = new Label { Text = "Captured: 0", Location = new Point(120, 65), AutoSize = true };
            form.Controls.AddRange(new Control[] { lblInterval, spinInterval, btnStartStop, lblCaptured });

            // A WinForms timer ticks on the UI thread, so OnTick can update the label directly.
            timer = new Timer();
            timer.Tick += (s, e) => OnTick();
            btnStartStop.Click += (s, e) => StartStop();
            // Closing only hides the window, so it keeps its state for the next Show; it stops
            // the capturing.
            form.FormClosing += (s, e) =>
            {
                Stop();
                // Other close reasons, such as the program exiting, let the window close.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    form.Hide();
                }
            };
        }
    }
}
