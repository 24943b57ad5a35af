using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Shows a message ("Loading...", "Capturing...") centred over the parent control while the
    /// returned IDisposable lives. The label is painted at once, because the UI thread is often
    /// busy with the very work it announces.
    /// </summary>
    public class BusyIndicatorService : IBusyIndicatorService
    {
        private Control parent;

        public void SetParent(Control parent)
        {
            this.parent = parent;
        }

        public IDisposable Show(string message)
        {
            if (parent == null || parent.IsDisposed)
                return new Disposable(() => { });

            var label = new Label
            {
                AutoSize = true,
                Text = message,
                TextAlign = ContentAlignment.MiddleCenter,
                Padding = new Padding(12, 8, 12, 8),
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = SystemColors.Info,
                ForeColor = SystemColors.InfoText,
            };
            label.Font = new Font(label.Font.FontFamily, 12f);

            var owner = parent;
            EventHandler center = (s, e) => Center(label, owner);
            owner.Controls.Add(label);
            label.BringToFront();
            Center(label, owner);
            owner.Resize += center;
            label.Refresh();

            return new Disposable(() => Run(owner, () =>
            {
                owner.Resize -= center;
                owner.Controls.Remove(label);
                label.Font.Dispose();
                label.Dispose();
            }));
        }

        /// <summary>
        /// Shows the form over the parent's window until disposed.
        /// </summary>
        public IDisposable Show(Form form)
        {
            var owner = parent?.FindForm();
            if (owner != null)
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.Show(owner);
            }
            else
            {
                form.Show();
            }
            form.Refresh();
            return new Disposable(() => Run(form, form.Close));
        }

        private static void Center(Control label, Control owner)
        {
            label.Location = new Point(
                Math.Max(0, (owner.ClientSize.Width - label.Width) / 2),
                Math.Max(0, (owner.ClientSize.Height - label.Height) / 2));
        }

        /// <summary>
        /// Runs on the control's thread; once the control is gone there is nothing left to undo.
        /// </summary>
        private static void Run(Control control, Action action)
        {
            if (control.IsDisposed)
                return;
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
