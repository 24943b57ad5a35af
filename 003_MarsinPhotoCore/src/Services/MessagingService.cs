/*
 * Routes every message box through Show, which in the console program prints the text instead and
 * yields DialogResult.None, so each bool answer there is false. The two input dialogs build an
 * InputDialogForm over the active window and return Nothing on any result but OK.
 */
using System.Windows.Forms;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Message boxes over the active window, and small input dialogs. The Yes/OK answer is true.
    /// </summary>
    public class MessagingService : IMessagingService
    {
        public bool Info(string message, bool cancellable = false)
        {
            var buttons = cancellable ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            return Show(message, Resources.Common_Info, buttons, MessageBoxIcon.Information) == DialogResult.OK;
        }

        public void Error(string message)
        {
            Show(message, Resources.Common_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void Warn(string message)
        {
            Show(message, Resources.Common_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void Exclamation(string message)
        {
            Show(message, Resources.Common_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public bool QuestionDialog(string message)
        {
            return Show(message, Resources.Common_Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public bool ErrorDialog(string message)
        {
            return Show(message, Resources.Common_Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes;
        }

        public bool WarnDialog(string message)
        {
            return Show(message, Resources.Common_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
        /// Nothing when cancelled.
        /// </summary>
        public Maybe<string> InputDialog(string title, string description)
        {
            // The dialog is disposed on leaving the block, so the text is read inside it.
            using (var dialog = new InputDialogForm(title, description, new TextBox()))
            {
                if (dialog.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                    return Maybe<string>.Nothing;
                return dialog.Input.Text;
            }
        }

        /// <summary>
        /// Nothing when cancelled; otherwise a value from minValue to maxValue.
        /// </summary>
        public Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value)
        {
            var number = new NumericUpDown
            {
                Minimum = minValue,
                Maximum = maxValue,
                Value = System.Math.Min(maxValue, System.Math.Max(minValue, value))
            };
            using (var dialog = new InputDialogForm(title, description, number))
            {
                if (dialog.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                    return Maybe<int>.Nothing;
                // Read from the local NumericUpDown rather than from Input, which is typed only as
                // Control; the cast cannot overflow, since the bounds are ints.
                return (int)number.Value;
            }
        }

        /// <summary>
        /// The console program has no one at the screen: the message is printed and answered No.
        /// </summary>
        private static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Checked before any window lookup, so the console program never opens a box.
            if (Mars.Common.AppInfo.IsCli)
            {
                System.Console.WriteLine(caption + ": " + message);
                return DialogResult.None;
            }
            // With an active window, the box is owned by it and stays above it; without one, it is
            // shown unowned.
            var owner = Form.ActiveForm;
            return owner != null
                ? MessageBox.Show(owner, message, caption, buttons, icon)
                : MessageBox.Show(message, caption, buttons, icon);
        }
    }
}
