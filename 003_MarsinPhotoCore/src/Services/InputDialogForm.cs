/*
 * Builds a fixed-size modal dialog from a description label, a control supplied by the caller, and
 * OK and Cancel buttons; the caller shows it and, on OK, reads the control back through Input.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// A small dialog: a description, one input control under it, OK and Cancel.
    /// </summary>
    internal class InputDialogForm : Form
    {
        public InputDialogForm(string title, string description, Control input)
        {
            Input = input;

            var label = new Label
            {
                Text = description,
                Location = new Point(12, 12),
                Size = new Size(296, 34)
            };
            // Placed under the label at the same width, so both span x 12 to 308.
            input.Location = new Point(12, 50);
            input.Width = 296;
            var ok = new Button
            {
                Text = Resources.Common_OK,
                DialogResult = DialogResult.OK,
                Location = new Point(152, 84),
                Size = new Size(75, 25)
            };
            // Right-aligned: 233 + 75 ends at 308, the right edge of the label and the input.
            var cancel = new Button
            {
                Text = Resources.Common_Cancel,
                DialogResult = DialogResult.Cancel,
                Location = new Point(233, 84),
                Size = new Size(75, 25)
            };

            Text = title;
            // Height 121 is the buttons' bottom edge, 109, plus a 12-pixel margin.
            ClientSize = new Size(320, 121);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new[] { label, input, ok, cancel });
        }

        public Control Input { get; }
    }
}
