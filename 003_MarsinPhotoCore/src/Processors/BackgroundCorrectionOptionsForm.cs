/*
 * Dialog that edits a background-correction Settings object in place. The constructor fills the
 * preset list and then copies the settings into the controls. Apply and OK write the controls back
 * into the same object and raise SettingsChanged. Cancel only closes, so whatever was last applied
 * stays.
 */
using System;
using System.Windows.Forms;

using BackgroundCorrection;
using BackgroundCorrection.Properties;

using Mars.Common.Tools;

using Settings = BackgroundCorrection.Properties.Settings;

namespace Mars.inPhoto.Core.Processors
{
    public partial class BackgroundCorrectionOptionsForm : Form
    {
        private readonly Settings settings;

        /// <summary>
        /// Starts with an empty handler, so the event can be raised with no subscribers.
        /// </summary>
        public event Action SettingsChanged = () => { };

        public BackgroundCorrectionOptionsForm(Settings settings)
        {
            InitializeComponent(); 
            
            this.settings = settings;

            // Presets are loaded first so that ReadFromSettings can select the stored preset among
            // the list items.
            InitPresets();
            ReadFromSettings();
        }

        private void InitPresets()
        {
            // Init presets
            cmbPreset.Items.AddRange(CorrectionPreset.Presets.ToObjectArray());
        }

        private void ReadFromSettings()
        {
            chkProcessingEnabled.Checked = settings.Enabled;
            // Set directly because CheckedChanged does not fire when the checkbox already holds
            // the stored value.
            grpProcessingMode.Enabled = settings.Enabled;

            rbNormalization.Checked = settings.Mode == BackgroundCorrectionMode.Normalization;
            rbWhitebalance.Checked = settings.Mode == BackgroundCorrectionMode.Whitebalance;

            cmbPreset.SelectedItem = CorrectionPreset.FindByName(settings.Preset);
            chkProcessOnPreview.Checked = settings.ProcessPreview;
        }

        private void ApplySettings()
        {
            settings.Enabled = chkProcessingEnabled.Checked;
            settings.Mode = rbNormalization.Checked ? BackgroundCorrectionMode.Normalization : BackgroundCorrectionMode.Whitebalance;
            settings.Preset = ((CorrectionPreset)cmbPreset.SelectedItem).Name;
            settings.ProcessPreview = chkProcessOnPreview.Checked;

            SettingsChanged();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            ApplySettings();
            Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplySettings();
        }

        private void chkProcessingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            grpProcessingMode.Enabled = chkProcessingEnabled.Checked;
        }

        /// <summary>
        /// Wired only to rbNormalization. The two radios share one group, so toggling either one
        /// changes rbNormalization and runs this.
        /// </summary>
        private void CorrectionModeChanged(object sender, EventArgs e)
        {
            cmbPreset.Enabled = rbWhitebalance.Checked;
        }
    }
}
