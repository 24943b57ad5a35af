/*
 * An options page that moves the image-saving settings between Settings.Default and its controls.
 * LoadFromSettings copies each setting into its control, clamping numbers into each spinner's
 * range and the format into the list's index range. SaveToSettings writes the control values back,
 * and Reset sets the controls to fixed defaults without touching the settings. Load and Reset both
 * end by calling UpdateEnables, so each dependent field's enabled state matches the check box that
 * governs it. ErrorText is checked by the options dialog before any page is saved.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mars.Common.Options;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Options
{
    /// <summary>
    /// Options page for saving captured images: folder, name, date folders, format, compression
    /// and size limit, resolution, and whether to ask before each save.
    /// </summary>
    public partial class FileOptionsPage : UserControl, IOptionPage
    {
        public FileOptionsPage()
        {
            InitializeComponent();
            // DestinationFormat is stored as an index into this list, so the order of
            // DestExtensions decides which format a saved number means.
            cmbFormat.Items.AddRange(ImageFormatConverter.DestExtensions);
        }

        #region Event Handlers

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog starts at the typed folder. On Cancel the text box keeps what it had.
            dlgFolder.SelectedPath = txtFolder.Text;
            if (dlgFolder.ShowDialog() == DialogResult.OK)
                txtFolder.Text = dlgFolder.SelectedPath;
        }

        /// <summary>
        /// Has the event-handler signature but ignores both arguments, so LoadFromSettings and
        /// Reset call it with null and EventArgs.Empty.
        /// </summary>
        private void UpdateEnables(object sender, EventArgs e)
        {
            spinCounter.Enabled = cbUseCounter.Checked;
            // Flattening is offered as soon as any one date level is ticked; with only Year ticked
            // it is enabled, and with none ticked it is greyed out.
            cbFlattenDate.Enabled = cbYear.Checked || cbMonth.Checked || cbDay.Checked;
            spinSizeLimit.Enabled = spinMaxCompression.Enabled = cbLimitSize.Checked;
            spinResolution.Enabled = cbSetResolution.Checked;
        }

        #endregion

        #region IOptionPage Interface

        public string Caption => lblCaption.Text;

        public Control Control => this;

        /// <summary>
        /// OptionsService orders the pages by Index, so 10 puts this page before the update page at
        /// 90.
        /// </summary>
        public int Index => 10;

        public void LoadFromSettings()
        {
            var settings = Settings.Default;
            // An empty folder setting means the default folder, which is shown instead.
            txtFolder.Text = string.IsNullOrEmpty(settings.ImageFolder) ? Defaults.ImageFolder : settings.ImageFolder;
            txtPrefix.Text = settings.ImagePrefix;
            cbUseCounter.Checked = settings.UseImageCounter;
            // Clamp keeps an out-of-range stored value from throwing in the NumericUpDown.Value
            // setter; it is pulled to the nearer bound instead.
            spinCounter.Value = Clamp(spinCounter, settings.ImageCounter);
            cbOverwrite.Checked = settings.OverwriteExistingImage;
            cbYear.Checked = settings.SeparateYear;
            cbMonth.Checked = settings.SeparateMonth;
            cbDay.Checked = settings.SeparateDay;
            cbFlattenDate.Checked = settings.FlattenDate;
            // Pulls the stored index into 0..Count-1: with 4 extensions, a stored 7 becomes 3 and
            // a stored -1 becomes 0.
            cmbFormat.SelectedIndex = Math.Max(0, Math.Min(cmbFormat.Items.Count - 1, settings.DestinationFormat));
            spinCompression.Value = Clamp(spinCompression, settings.ImageCompression);
            cbLimitSize.Checked = settings.LimitImageSize;
            // The limit is kept in bytes and edited in kilobytes.
            spinSizeLimit.Value = Clamp(spinSizeLimit, settings.ImageSizeLimit / 1024);
            spinMaxCompression.Value = Clamp(spinMaxCompression, settings.MaxImageCompression);
            cbSetResolution.Checked = settings.SetImageResolution;
            spinResolution.Value = Clamp(spinResolution, settings.ImageResolution);
            cbAskBeforeSave.Checked = settings.AskBeforeSave;
            // Runs after all check boxes are set, so enabling reflects the loaded values.
            UpdateEnables(null, EventArgs.Empty);
        }

        public void SaveToSettings()
        {
            var settings = Settings.Default;
            settings.ImageFolder = txtFolder.Text;
            settings.ImagePrefix = txtPrefix.Text;
            settings.UseImageCounter = cbUseCounter.Checked;
            settings.ImageCounter = (int)spinCounter.Value;
            settings.OverwriteExistingImage = cbOverwrite.Checked;
            settings.SeparateYear = cbYear.Checked;
            settings.SeparateMonth = cbMonth.Checked;
            settings.SeparateDay = cbDay.Checked;
            settings.FlattenDate = cbFlattenDate.Checked;
            settings.DestinationFormat = cmbFormat.SelectedIndex;
            settings.ImageCompression = (int)spinCompression.Value;
            settings.LimitImageSize = cbLimitSize.Checked;
            // Converts kilobytes back to bytes: 4096 becomes 4194304. A loaded limit that is not a
            // whole number of kilobytes was rounded down on load, so it is saved rounded down.
            settings.ImageSizeLimit = (int)spinSizeLimit.Value * 1024;
            settings.MaxImageCompression = (int)spinMaxCompression.Value;
            settings.SetImageResolution = cbSetResolution.Checked;
            settings.ImageResolution = (int)spinResolution.Value;
            settings.AskBeforeSave = cbAskBeforeSave.Checked;
        }

        /// <summary>
        /// Changes only the controls; the settings change only if SaveToSettings runs afterwards,
        /// that is, when the dialog is closed with OK.
        /// </summary>
        public void Reset()
        {
            txtFolder.Text = Defaults.ImageFolder;
            txtPrefix.Text = string.Empty;
            cbUseCounter.Checked = true;
            spinCounter.Value = 1;
            cbOverwrite.Checked = false;
            cbYear.Checked = cbMonth.Checked = cbDay.Checked = cbFlattenDate.Checked = false;
            // Selects the third entry of the format list.
            cmbFormat.SelectedIndex = 2;
            spinCompression.Value = 0;
            cbLimitSize.Checked = false;
            // 4096 KB, which SaveToSettings stores as 4194304 bytes.
            spinSizeLimit.Value = 4096;
            spinMaxCompression.Value = 90;
            cbSetResolution.Checked = false;
            spinResolution.Value = 300;
            cbAskBeforeSave.Checked = false;
            UpdateEnables(null, EventArgs.Empty);
        }

        /// <summary>
        /// The image saver opens this page until the folder and the prefix can be used in a path.
        /// </summary>
        public string ErrorText
        {
            get
            {
                // Only the characters are checked; whether the folder exists is not checked here.
                if (txtFolder.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    return Resources.SavePathError;
                // The prefix is checked against file-name characters, so it cannot contain a
                // directory separator.
                if (txtPrefix.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return Resources.ProfileNameHasInvalidChars;
                // Empty means no error, which is how OptionsForm reads it.
                return string.Empty;
            }
        }

        public string ApplyAfterRestartText => string.Empty;

        #endregion

        private static decimal Clamp(NumericUpDown spin, int value)
        {
            // The int is widened to decimal. With Minimum 1 and Maximum 100, a value of 0 becomes
            // 1 and 250 becomes 100.
            return Math.Max(spin.Minimum, Math.Min(spin.Maximum, value));
        }
    }
}
