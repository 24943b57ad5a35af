/*
 * A modal dialog that edits a calibration array in place. ShowOptions builds the form and blocks
 * until it closes. Each button handler acts on the list's selected entry, then hands the changed
 * array to the save callback and rebuilds the rows through FillList. The form keeps its own array
 * reference and currentIndex. Delete swaps the array for a filtered copy, so the caller sees that
 * result only through save. SelectCurrent and Delete report the new current calibration through
 * select.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.inPhoto.Core.Services;
using Resources = Mars.inPhoto.Core.Properties.Resources;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    /// <summary>
    /// Lists the calibrations: sets the current one, renames, deletes and changes the decimals
    /// shown. Every change is saved at once through the callbacks; the current one is marked "*".
    /// </summary>
    internal class CalibrationManagerForm : Form
    {
        /// <summary>
        /// This is the highest number of decimals ChangePrecision offers. The stored precision is
        /// clamped into 0..6 before it seeds the spinner, so an out-of-range value cannot make
        /// NumericUpDown throw.
        /// </summary>
        private const int MaxPrecision = 6;

        private readonly ListBox list;
        private readonly Button btnSelect;
        private readonly Button btnRename;
        private readonly Button btnDelete;
        private readonly Button btnPrecision;

        /// <summary>
        /// The list rows map one-to-one to the indexes of this array, so every path that changes it
        /// ends with FillList.
        /// </summary>
        private Calibration[] calibrations;
        /// <summary>
        /// Index of the row marked with an asterisk, or -1 when none is current.
        /// </summary>
        private int currentIndex;
        private readonly Action<Calibration[]> save;
        /// <summary>
        /// Receives the new current calibration and its index, or null and -1 once the current one
        /// is deleted.
        /// </summary>
        private readonly Action<Calibration, int> select;

        private CalibrationManagerForm(Calibration[] calibrations, int currentIndex,
            Action<Calibration[]> save, Action<Calibration, int> select)
        {
            this.calibrations = calibrations;
            this.currentIndex = currentIndex;
            this.save = save;
            this.select = select;

            list = new ListBox
            {
                Location = new Point(12, 12),
                Size = new Size(240, 190),
                IntegralHeight = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            list.SelectedIndexChanged += (s, e) => UpdateButtons();
            // A double-click does the same as the set button; SelectCurrent ignores it when no row
            // is selected.
            list.DoubleClick += (s, e) => SelectCurrent();

            btnSelect = CreateButton(Resources.Measurements_SetCalibration, 12, SelectCurrent);
            btnRename = CreateButton(Resources.CalibrationManagerForm_RenameCalibration, 44, Rename);
            btnDelete = CreateButton(Resources.CalibrationManagerForm_CalibrationDeleteCaption, 76, Delete);
            btnPrecision = CreateButton(Resources.CalibrationManagerForm_ChangePrecision, 108, ChangePrecision);
            // The empty action leaves closing to DialogResult.Cancel, which ends ShowDialog. As
            // CancelButton, this button also answers Escape.
            var btnClose = CreateButton(Resources.Main_Close, 179, () => { });
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.Cancel;

            Text = Resources.Measurements_CalibrationManager;
            ClientSize = new Size(424, 214);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = btnClose;
            Controls.AddRange(new Control[] { list, btnSelect, btnRename, btnDelete, btnPrecision, btnClose });

            // A currentIndex outside the array is clamped by FillList, leaving the nearest row or
            // nothing selected.
            FillList(currentIndex);
        }

        private Button CreateButton(string text, int top, Action onClick)
        {
            var button = new Button
            {
                Text = text,
                Location = new Point(264, top),
                Size = new Size(148, 26),
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            button.Click += (s, e) => onClick();
            return button;
        }

        public static void ShowOptions(Calibration[] calibrations, int currentIndex,
            Action<Calibration[]> save, Action<Calibration, int> select)
        {
            // ShowDialog without an owner blocks here until the dialog is closed. The using block
            // then disposes the form and its controls.
            using (var form = new CalibrationManagerForm(calibrations, currentIndex, save, select))
            {
                form.ShowDialog();
            }
        }

        private void FillList(int selectedIndex)
        {
            list.BeginUpdate();
            list.Items.Clear();
            for (int i = 0; i < calibrations.Length; i++)
            {
                var c = calibrations[i];
                list.Items.Add(string.Format("{0}{1} ({2})", i == currentIndex ? "* " : "", c.Name,
                    c.Format(c.Measure.DisplayValue)));
            }
            list.EndUpdate();
            // Clamps the requested row into -1..Length-1. With three entries, a request of 5
            // selects row 2. With an empty array the result is -1, which leaves every action
            // button disabled.
            list.SelectedIndex = Math.Min(Math.Max(selectedIndex, -1), calibrations.Length - 1);
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool any = list.SelectedIndex >= 0;
            btnSelect.Enabled = any;
            btnRename.Enabled = any;
            btnDelete.Enabled = any;
            btnPrecision.Enabled = any;
        }

        private Calibration Selected => list.SelectedIndex >= 0 ? calibrations[list.SelectedIndex] : null;

        private void SelectCurrent()
        {
            if (Selected == null)
                return;
            // The index is stored before select runs, so FillList moves the asterisk to this row.
            currentIndex = list.SelectedIndex;
            select(Selected, currentIndex);
            FillList(currentIndex);
        }

        private void Rename()
        {
            var calibration = Selected;
            if (calibration == null)
                return;
            // The row is kept so the duplicate check can skip the entry itself and FillList can
            // reselect it.
            var index = list.SelectedIndex;
            using (var dialog = new InputDialogForm(Resources.CalibrationManagerForm_RenameCalibration,
                Resources.CalibrationManagerForm_EnterNewName, new TextBox { Text = calibration.Name }))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                var name = dialog.Input.Text.Trim();
                // A blank name or one another calibration has is refused.
                if (name.Length == 0 || calibrations.Where((c, i) => i != index)
                        .Any(c => NewCalibrationForm.EqualsIgnoreCase(c.Name, name)))
                    return;
                calibration.Name = name;
            }
            // Reached only when a new name was accepted. A cancelled dialog or a refused name
            // returns inside the using block without saving.
            save(calibrations);
            FillList(index);
        }

        private void Delete()
        {
            var calibration = Selected;
            if (calibration == null)
                return;
            var index = list.SelectedIndex;
            var answer = MessageBox.Show(this,
                string.Format(Resources.CalibrationManagerForm_CalibrationDeleteText, calibration.Name),
                Resources.CalibrationManagerForm_CalibrationDeleteCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer != DialogResult.Yes)
                return;

            // A new array without the entry replaces the field, keeping the rows and indexes
            // aligned.
            calibrations = calibrations.Where((c, i) => i != index).ToArray();
            save(calibrations);
            // The stored index keeps pointing at the same calibration; none is current once it is
            // deleted.
            if (index == currentIndex)
            {
                currentIndex = -1;
                select(null, -1);
            }
            else if (index < currentIndex)
            {
                // With current 3 and row 1 deleted, current becomes 2, which is the same
                // calibration one place earlier.
                currentIndex--;
                select(calibrations[currentIndex], currentIndex);
            }
            // With rows 0..2, deleting row 2 selects the new last row 1, and deleting row 0
            // selects the entry that moved up. Deleting the only row leaves -1.
            FillList(Math.Min(index, calibrations.Length - 1));
        }

        private void ChangePrecision()
        {
            var calibration = Selected;
            if (calibration == null)
                return;
            var index = list.SelectedIndex;
            var input = new NumericUpDown
            {
                Minimum = 0,
                Maximum = MaxPrecision,
                Value = Math.Max(0, Math.Min(MaxPrecision, calibration.Precision))
            };
            using (var dialog = new InputDialogForm(Resources.CalibrationManagerForm_ChangePrecision,
                Resources.CalibrationManagerForm_EnterValue, input))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // The spinner's decimal value becomes the calibration's whole number of decimals.
                // Minimum and Maximum hold it within 0..MaxPrecision.
                calibration.Precision = (int) input.Value;
            }
            save(calibrations);
            FillList(index);
        }
    }
}
