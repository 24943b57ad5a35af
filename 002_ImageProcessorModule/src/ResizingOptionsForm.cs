/*
 * Builds a fixed dialog in code whose three properties are set before showing and read back after
 * OK. Setting a property moves the controls, and the checkbox handler keeps the size fields and
 * the enlarge box enabled only while resizing is on. ResultSize clamps incoming sides into the
 * fields' 5 to 20000 range, so a stored size outside it is quietly adjusted instead of making
 * NumericUpDown throw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageProcessorModule
{
    /// <summary>
    /// Asks for the result size: whether the result is resized, to which bounds, and whether a
    /// smaller result may be enlarged. The values are read back after OK.
    /// </summary>
    public class ResizingOptionsForm : Form
    {
        /// <summary>
        /// Upper bound for both size fields; larger incoming sides are cut down to it by the
        /// ResultSize setter.
        /// </summary>
        private const int MaxSide = 20000;

        private readonly CheckBox chkResizingEnabled;
        private readonly NumericUpDown numWidth;
        private readonly NumericUpDown numHeight;
        private readonly CheckBox chkEnlargeEnabled;

        public ResizingOptionsForm()
        {
            Text = "Result size";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 170);

            chkResizingEnabled = new CheckBox { Text = "Resize the result", Location = new Point(12, 12), AutoSize = true };
            chkResizingEnabled.CheckedChanged += (s, e) => EnableControls();

            var lblWidth = new Label { Text = "Width", Location = new Point(12, 48), AutoSize = true };
            // The starting values of 300 by 400 match the module's ResultSize default, and they
            // stay when the setter receives an empty size.
            numWidth = new NumericUpDown { Location = new Point(80, 46), Size = new Size(80, 20), Minimum = 5, Maximum = MaxSide, Value = 300 };
            var lblHeight = new Label { Text = "Height", Location = new Point(12, 78), AutoSize = true };
            numHeight = new NumericUpDown { Location = new Point(80, 76), Size = new Size(80, 20), Minimum = 5, Maximum = MaxSide, Value = 400 };
            var lblPixels = new Label { Text = "pixels, the result\nfits inside", Location = new Point(170, 56), AutoSize = true };

            chkEnlargeEnabled = new CheckBox { Text = "Enlarge smaller results", Location = new Point(12, 106), AutoSize = true };

            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(162, 136), Size = new Size(75, 26) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(243, 136), Size = new Size(75, 26) };
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[]
            {
                chkResizingEnabled, lblWidth, numWidth, lblHeight, numHeight, lblPixels,
                chkEnlargeEnabled, btnOk, btnCancel
            });
            // CheckedChanged does not fire for the checkbox's initial unchecked state, so this
            // call is what makes the fields start disabled.
            EnableControls();
        }

        public bool ResizingEnabled
        {
            get { return chkResizingEnabled.Checked; }
            // Assigning a different value raises CheckedChanged, which runs EnableControls again;
            // assigning the same value changes nothing.
            set { chkResizingEnabled.Checked = value; }
        }

        public bool EnlargeEnabled
        {
            get { return chkEnlargeEnabled.Checked; }
            set { chkEnlargeEnabled.Checked = value; }
        }

        /// <summary>
        /// An empty size (nothing chosen yet) leaves the shown defaults; sides are kept within the
        /// fields' range.
        /// </summary>
        public Size ResultSize
        {
            get { return new Size((int)numWidth.Value, (int)numHeight.Value); }
            set
            {
                // Size.IsEmpty is true only for 0 by 0, so a size such as 0 by 50 still goes
                // through, and its width is raised to 5 by Clamp.
                if (value.IsEmpty)
                    return;
                numWidth.Value = Clamp(value.Width, numWidth);
                numHeight.Value = Clamp(value.Height, numHeight);
            }
        }

        /// <summary>
        /// Example: 25000 against a Maximum of 20000 gives 20000, and 2 against a Minimum of 5
        /// gives 5. Assigning an out-of-range value to NumericUpDown.Value would throw
        /// ArgumentOutOfRangeException, so the setter clamps first.
        /// </summary>
        private static decimal Clamp(int value, NumericUpDown field)
        {
            return Math.Max(field.Minimum, Math.Min(field.Maximum, value));
        }

        private void EnableControls()
        {
            // Enlarging only matters when resizing is on, so its box is greyed out together with
            // the size fields; its checked state is kept while disabled.
            numWidth.Enabled = numHeight.Enabled = chkEnlargeEnabled.Enabled = chkResizingEnabled.Checked;
        }
    }
}
