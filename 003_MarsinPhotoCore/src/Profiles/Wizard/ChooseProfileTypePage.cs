/*
 * Wizard page where the user ticks which settings groups go into the new profile. Only types in
 * UserProfileSettings.AllowedTypes are shown, restacked without gaps. Each tick updates a local
 * list, keeps the "all" box in step, and marks the page ready while at least one type is picked.
 * On leaving, the list replaces the types in the shared creation data. Two flags stop the "all"
 * box and the single boxes from re-triggering each other.
 */
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Mars.Common.Profiles;
using Mars.Common.Tools;
using Mars.Common.Wizard;

using Mars.inPhoto.Core.Properties;


namespace Mars.inPhoto.Core.Profiles.Wizard
{
    internal partial class ChooseProfileTypePage : WizardPageBase
    {
        /// <summary>
        /// Maps each settings type to its checkbox. It decides which boxes are shown and finds the
        /// type behind a checkbox that changed.
        /// </summary>
        private readonly Dictionary<SettingsType, Control> controlsMap;

        private readonly ProfileCreationData data;

        private readonly IEnumerable<SettingsType> allowedTypes;

        /// <summary>
        /// Holds no duplicates, because a CheckBox raises CheckedChanged only when its value
        /// actually changes.
        /// </summary>
        private readonly List<SettingsType> selectedTypes = new List<SettingsType>();

        private bool inAllEvent;

        #region Ctors

        public ChooseProfileTypePage()
        {
            InitializeComponent();

            Title       = Resources.ChooseProfileTypePage_Title;
            Description = Resources.ChooseProfileTypePage_Discription;

            cbCamera.CheckedChanged += (s, e) => CheckedChanged(cbCamera);
            cbCropFrame.CheckedChanged += (s, e) => CheckedChanged(cbCropFrame);
            cbImageResizing.CheckedChanged += (s, e) => CheckedChanged(cbImageResizing);
            cbImageCorrection.CheckedChanged += (s, e) => CheckedChanged(cbImageCorrection);
            cbMeasurements.CheckedChanged += (s, e) => CheckedChanged(cbMeasurements);
            cbApplication.CheckedChanged += (s, e) => CheckedChanged(cbApplication);

            cbAll.CheckedChanged += (s, e) =>
            {
                // A single box's handler has just set cbAll to match the selection, and that must
                // not be pushed back. For example, with all six boxes checked, unticking Camera
                // clears cbAll. Without this return, every other box would then be unticked too.
                if (inTypeEvent) return;
                inAllEvent = true;

                // Only the boxes shown follow it; a hidden box's type is not allowed.
                new[] { cbCamera, cbCropFrame, cbImageResizing, cbImageCorrection, cbMeasurements, cbApplication }
                    .Where(cb => allowedTypes.Contains(FindTypeForControl(cb)))
                    .ForEach(cb => cb.Checked = cbAll.Checked);

                inAllEvent = false;
            };
        }

        public ChooseProfileTypePage(ProfileCreationData creationData) : this()
        {
            data = creationData;

            allowedTypes = UserProfileSettings.AllowedTypes;

            controlsMap = new Dictionary<SettingsType, Control>
            {
                { SettingsType.Camera,          cbCamera },
                { SettingsType.CropFrame,       cbCropFrame },
                { SettingsType.ImageResizing,   cbImageResizing },
                { SettingsType.ImageCorrection, cbImageCorrection },
                { SettingsType.Measurements,    cbMeasurements },
                { SettingsType.Application,     cbApplication }
            };

            ShowControls();
        }
        #endregion

        /// <summary>
        /// Determine what to display
        /// </summary>
        private void ShowControls()
        {
            var top = cbCamera.Top;
            // Spacing is the designer gap between the first two boxes. For example, tops of 40 and
            // 63 give an offset of 23, so three allowed boxes land at 40, 63 and 86.
            var offset = cbCropFrame.Top - cbCamera.Top;

            controlsMap.Values.ForEach(Controls.Remove);

            foreach (var control in controlsMap
                .Where(kv => allowedTypes.Contains(kv.Key))
                .Select(kv => kv.Value)
                )
            {
                control.Top = top;
                Controls.Add(control);

                top += offset;
            }
        }

        /// <summary>
        /// Find SettingsType by it's assigned Control
        /// </summary>
        private SettingsType FindTypeForControl(Control control)
        {
            // Single throws if the control is not mapped. Every caller passes one of the six
            // mapped boxes.
            return controlsMap.Single(kv => kv.Value == control).Key;
        }

        private bool inTypeEvent;

        private void CheckedChanged(CheckBox checkBox)
        {
            inTypeEvent = true;

            var type = FindTypeForControl(checkBox);

            if (checkBox.Checked)
                selectedTypes.Add(type);
            else
                selectedTypes.Remove(type);

            if (!inAllEvent)
            {
                // cbAll is checked only when every group shown is in the selection.
                cbAll.Checked = allowedTypes.All(selectedTypes.Contains);
            }

            OnReady();

            inTypeEvent = false;
        }

        private void OnReady()
        {
            OnReady(selectedTypes.Count > 0);
        }

        #region Override WizardPage

        public override Common.Wizard.Page OnBeforeLeave()
        {
            // Copies the selection into the shared data, where the wizard's Finish reads it; a
            // selection made before going back is replaced.
            data.SettingsTypes.Clear();
            data.SettingsTypes.AddRange(selectedTypes);

            return base.OnBeforeLeave();
        }

        #endregion
    }
}
