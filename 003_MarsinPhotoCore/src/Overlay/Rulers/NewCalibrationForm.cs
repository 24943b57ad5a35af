/*
 * Collects a name, a length and a unit for a new calibration, and enables Save only while the
 * input is complete and the name is unused. Every edit to the name, length or unit reruns
 * ValidateData. The caller reads the result through the public properties after the dialog closes
 * with OK. The profile checkbox works on its own: toggling it writes and saves the preference at
 * once, whichever button ends the dialog.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using Resources = Mars.inPhoto.Core.Properties.Resources;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public class NewCalibrationForm : Form
    {
        /// <summary>
        /// Names already in use; the sequence is enumerated again on every validation, so a
        /// deferred query is re-evaluated on each keystroke.
        /// </summary>
        private readonly IEnumerable<string> existingCalibrations;

        private IContainer components;
        private Button btnCancle;
        private Button btnSave;
        private Label label1;
        private Label label2;
        private Label label5;
        private TextBox txtName;
        private ComboBox cmbUnit;
        private NumericTextBox txtLength;
        private Label label3;
        private Label lblHelpText;
        private CheckBox chkCreateProfile;

        public NewCalibrationForm(IEnumerable<string> existingCalibrations)
        {
            this.existingCalibrations = existingCalibrations;
            InitializeComponent();

            // The help text takes the current culture's decimal separator, so it shows a comma
            // under cultures that write 2,5.
            var decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            lblHelpText.Text = string.Format(Resources.NewCalibrationForm_HelpText, decimalSeparator);

            cmbUnit.Items.AddRange(Unit.DefaultUnits.ToObjectArray());
            txtName.TextChanged += (s, e) => ValidateData();
            txtLength.TextChanged += (s, e) =>
                {
                    UpdatePrecision();
                    ValidateData();
                };
            cmbUnit.SelectedValueChanged += (s, e) => ValidateData();

            // The stored preference is loaded before CheckedChanged is subscribed, so setting the
            // box here does not write the setting straight back.
            chkCreateProfile.Checked = Settings.Default.SaveCalibrationProfile;
            chkCreateProfile.CheckedChanged += (s, e) => UpdateSaveProfile();
        }

        private void UpdateSaveProfile()
        {
            Settings.Default.SaveCalibrationProfile = chkCreateProfile.Checked;
            Settings.Default.Save();
        }

        private void ValidateData()
        {
            bool CalibrationExists(string name)
            {
                bool Compare(string existing) => EqualsIgnoreCase(existing, name);
                return existingCalibrations.FirstOrDefault(Compare) != null;
            }

            // Save needs a non-blank trimmed name that matches no existing name under
            // current-culture case-insensitive comparison, a chosen unit and a positive length;
            // with "Scale A" taken, typing " scale a " trims to "scale a", matches, and keeps Save
            // disabled.
            btnSave.Enabled = !string.IsNullOrWhiteSpace(CalibrationName)
                              && !CalibrationExists(CalibrationName)
                              && cmbUnit.SelectedIndex >= 0
                              && txtLength.DecimalValue > decimal.Zero;
        }

        public string CalibrationName => txtName.Text.Trim();

        public float Length => (float) txtLength.DecimalValue;
        public Unit Unit => (Unit) cmbUnit.SelectedItem;

        public int Precision => CalculatePrecision(txtLength.DecimalValue);

        public bool CreateCalibrationProfile => chkCreateProfile.Checked;

        private void UpdatePrecision()
        {
            var precision = CalculatePrecision(txtLength.DecimalValue);
        }

        /// <summary>
        /// Reads the scale from the last int that decimal.GetBits returns; on a little-endian
        /// machine byte 2 of it is the count of decimal places, so 12.50m gives 2 and 12.5m gives
        /// 1, trailing zeros included.
        /// </summary>
        private static int CalculatePrecision(decimal value)
        {
            return System.BitConverter.GetBytes(decimal.GetBits(value)[3])[2];
        }

        internal static bool EqualsIgnoreCase(string s1, string s2)
        {
            return string.Equals(s1, s2, System.StringComparison.CurrentCultureIgnoreCase);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnSave starts disabled and txtLength starts at "0", which fails the positive-length
        /// check, so nothing can be saved until the user edits the fields.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(NewCalibrationForm));
            btnCancle = new Button();
            btnSave = new Button();
            label1 = new Label();
            label2 = new Label();
            label5 = new Label();
            txtName = new TextBox();
            cmbUnit = new ComboBox();
            txtLength = new NumericTextBox();
            label3 = new Label();
            lblHelpText = new Label();
            chkCreateProfile = new CheckBox();
            SuspendLayout();
            // 
            // btnCancle
            // 
            btnCancle.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancle.DialogResult = DialogResult.Cancel;
            btnCancle.Location = new System.Drawing.Point(264, 165);
            btnCancle.Name = "btnCancle";
            btnCancle.Size = new System.Drawing.Size(75, 23);
            btnCancle.TabIndex = 7;
            btnCancle.Text = "Cancel";
            btnCancle.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.DialogResult = DialogResult.OK;
            btnSave.Enabled = false;
            btnSave.Location = new System.Drawing.Point(183, 165);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 6;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(11, 12);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(80, 20);
            label1.TabIndex = 0;
            label1.Text = "Name:";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(181, 38);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(38, 20);
            label2.TabIndex = 4;
            label2.Text = "Units:";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            label5.Location = new System.Drawing.Point(11, 38);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(80, 20);
            label5.TabIndex = 2;
            label5.Text = "Length:";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtName
            // 
            txtName.Location = new System.Drawing.Point(92, 12);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(225, 20);
            txtName.TabIndex = 1;
            // 
            // cmbUnit
            // 
            cmbUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbUnit.FormattingEnabled = true;
            cmbUnit.Location = new System.Drawing.Point(225, 39);
            cmbUnit.Name = "cmbUnit";
            cmbUnit.Size = new System.Drawing.Size(92, 21);
            cmbUnit.TabIndex = 5;
            // 
            // txtLength
            // 
            txtLength.AllowSpace = false;
            txtLength.Location = new System.Drawing.Point(92, 39);
            txtLength.Name = "txtLength";
            txtLength.Size = new System.Drawing.Size(83, 20);
            txtLength.TabIndex = 3;
            txtLength.Text = "0";
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label3.BorderStyle = BorderStyle.Fixed3D;
            label3.Location = new System.Drawing.Point(0, 153);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(352, 2);
            label3.TabIndex = 8;
            // 
            // lblHelpText
            // 
            lblHelpText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblHelpText.Location = new System.Drawing.Point(50, 71);
            lblHelpText.Name = "lblHelpText";
            lblHelpText.Size = new System.Drawing.Size(267, 66);
            lblHelpText.TabIndex = 9;
            lblHelpText.Text = resources.GetString("lblHelpText.Text");
            // 
            // chkCreateProfile
            // 
            chkCreateProfile.AutoSize = true;
            chkCreateProfile.Location = new System.Drawing.Point(12, 169);
            chkCreateProfile.Name = "chkCreateProfile";
            chkCreateProfile.Size = new System.Drawing.Size(158, 17);
            chkCreateProfile.TabIndex = 10;
            chkCreateProfile.Text = "Create corresponding profile";
            chkCreateProfile.UseVisualStyleBackColor = true;
            // 
            // NewCalibrationForm
            // 
            AcceptButton = btnSave;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancle;
            ClientSize = new System.Drawing.Size(351, 200);
            Controls.Add(chkCreateProfile);
            Controls.Add(lblHelpText);
            Controls.Add(label3);
            Controls.Add(txtLength);
            Controls.Add(cmbUnit);
            Controls.Add(txtName);
            Controls.Add(label5);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(btnSave);
            Controls.Add(btnCancle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewCalibrationForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "New calibration";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
