/*
 * Provides the options page that edits image-processing settings. LoadFromSettings copies the
 * stored values into the checkboxes, speed spinner, radio buttons and algorithm combo,
 * SaveToSettings writes them back, and Reset sets the controls to defaults without saving. The
 * checkbox handlers form an enable chain: image processing gates the face-detection group, the
 * radio group and the combo; face detection gates tracking; and tracking gates the speed controls.
 * UpdateEnables replays that chain after code sets values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.Common.Options;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using ImageProcessorModule;

namespace Mars.inPhoto.Core.Options
{
    public partial class ProcessingOptionsPage : UserControl, IOptionPage
    {
        internal ProcessingOptionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The combo holds the service objects themselves, so SelectedItem can be cast back to
        /// IImageProcessorService when loading, saving and resetting.
        /// </summary>
        public ProcessingOptionsPage(IEnumerable<IImageProcessorService> processingTypes) : this()
        {
            cmbProcessingType.Items.AddRange(processingTypes.ToObjectArray());
        }

        #region Event Handlers

        private void cbImageProcessing_CheckedChanged(object sender, EventArgs e)
        {
            var enable = cbImageProcessing.Checked;
            groupFaceDetection.Enabled = groupShowProcessing.Enabled = cmbProcessingType.Enabled = enable;
        }


        private void cbFaceDetection_CheckedChanged(object sender, EventArgs e)
        {
            cbFaceTracking.Enabled = cbFaceDetection.Checked;
        }

        private void cbFaceTracking_CheckedChanged(object sender, EventArgs e)
        {
            spinTrackingSpeed.Enabled = lblTrackingSpeed.Enabled = cbFaceTracking.Checked;
        }

        /// <summary>
        /// When face detection is unchecked, the tracking checkbox is disabled but keeps its
        /// Checked state. This handler turns the speed controls off whenever tracking becomes
        /// disabled, even if it is still checked.
        /// </summary>
        private void cbFaceTracking_EnabledChanged(object sender, EventArgs e)
        {
            spinTrackingSpeed.Enabled = lblTrackingSpeed.Enabled = (cbFaceTracking.Enabled && cbFaceTracking.Checked);
        }
        #endregion

        private void UpdateEnables()
        {
            // Setting Checked to the value it already has raises no CheckedChanged event, so the
            // handlers are called directly. The order matters: face detection must set
            // cbFaceTracking.Enabled before the tracking handlers read it.
            cbImageProcessing_CheckedChanged(null, EventArgs.Empty);
            cbFaceDetection_CheckedChanged(null, EventArgs.Empty);
            cbFaceTracking_CheckedChanged(null, EventArgs.Empty);
            cbFaceTracking_EnabledChanged(null, EventArgs.Empty);
        }

        #region IOptionPage Interface
        public string Caption => lblCaption.Text;

        public Control Control => this;

        public int Index => 30;

        public void LoadFromSettings()
        {
            cbImageProcessing.Checked = Settings.Default.EnableImageProcessing;
            cbFaceDetection.Checked = Settings.Default.EnableFaceDetection;
            cbFaceTracking.Checked = Settings.Default.EnableFaceTracking;
            // The stored int converts to decimal. A value outside the spinner's 1–200 range makes
            // the Value setter throw.
            spinTrackingSpeed.Value = Settings.Default.FaceTrackingSpeed;
            // A stored mode matching none of these cases leaves the radio buttons unchanged.
            switch ((ImageProcessorMode)Settings.Default.ProcessingWindowMode)
            {
                case ImageProcessorMode.Always:
                    rbProcessingAlways.Checked = true;
                    break;
                case ImageProcessorMode.Never:
                    rbProcessingNever.Checked = true;
                    break;
                case ImageProcessorMode.Necessary:
                    rbProcessingNecessary.Checked = true;
                    break;
            }

            var algorithmName = Settings.Default.ImageProcessingType;
            // This yields null when no service has the stored name, which leaves nothing selected.
            // It throws if two services share that name.
            cmbProcessingType.SelectedItem = cmbProcessingType.Items.Cast<IImageProcessorService>().SingleOrDefault(a => a.Name == algorithmName);

            UpdateEnables();
        }

        public void SaveToSettings()
        {
            Settings.Default.EnableImageProcessing = cbImageProcessing.Checked;
            Settings.Default.EnableFaceDetection = cbFaceDetection.Checked;
            Settings.Default.EnableFaceTracking = cbFaceTracking.Checked;
            Settings.Default.FaceTrackingSpeed = (int)spinTrackingSpeed.Value;
            // If no radio button is checked, the stored mode is left unchanged.
            if (rbProcessingAlways.Checked)
            {
                Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Always;
            }
            else if (rbProcessingNever.Checked)
            {
                Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Never;
            }
            else if (rbProcessingNecessary.Checked)
            {
                Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Necessary;
            }
            var prevAlgorithmName = Settings.Default.ImageProcessingType;
            var alg = (IImageProcessorService)cmbProcessingType.SelectedItem;
            // Casting the selected item gives null when nothing is selected, for example after
            // loading a name that matched no algorithm; the stored algorithm then stays as it was.
            if (alg == null)
                return;
            Settings.Default.ImageProcessingType = alg.Name;
            // Saving a different algorithm logs the change and restores the new algorithm's own
            // settings to its defaults. Saving the same one keeps them.
            if (prevAlgorithmName != alg.Name)
            {
                Log.InfoFormat("Reset processing settings to {0} defaults.", alg.Name);
                alg.ResetSettings();
            }
        }

        public void Reset()
        {
            cbImageProcessing.Checked = true;
            cbFaceDetection.Checked = true;
            cbFaceTracking.Checked = true;
            spinTrackingSpeed.Value = 5;
            rbProcessingNecessary.Checked = true;
            // Reset does not change the combo selection. The window start position is reset only
            // for these two service types.
            var alg = (IImageProcessorService)cmbProcessingType.SelectedItem;
            // Reset processing window position
            if (alg is IDImageProcessorService || alg is ObjectImageProcessorService)
                ImageProcessorForm.ResetStartPosition();

            UpdateEnables();
        }

        public string ErrorText => string.Empty;

        public string ApplyAfterRestartText => string.Empty;
        #endregion
    }
}
