/*
 * Shows the existing profiles in a list and lets the user overwrite the chosen one through the
 * profiles service. The list is refilled on load with nothing selected. OK stays disabled until a
 * row is selected, so SelectedProfileName is only read with a valid index.
 */
using System;
using System.Windows.Forms;
using System.Linq;

namespace Mars.inPhoto.Core.Profiles
{
    [ServiceMeta(RegisterSelf = true, PropertiesAutowired = false)]
    public partial class UpdateProfileForm : Form, IService
    {
        private readonly IProfilesService profilesService;

        /// <summary>
        /// Used by the designer. Only the constructor that takes the service wires the event
        /// handlers.
        /// </summary>
        public UpdateProfileForm()
        {
            InitializeComponent();
        }

        public UpdateProfileForm(IProfilesService profilesService) : this()
        {
            this.profilesService = profilesService;

            lstProfiles.SelectedIndexChanged += (s, e) => EnableButtons();
            btnCancel.Click += (s, e) => Close();
            btnOK.Click += (s, e) =>
            {
                profilesService.Update(SelectedProfileName);
                Close();
            };

         }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadProfiles();
        }

        private void LoadProfiles()
        {
            lstProfiles.Items.Clear();
            lstProfiles.Items.AddRange(profilesService.Profiles.Cast<object>().ToArray());
            lstProfiles.SelectedIndex = -1;
            EnableButtons();
        }

        private void EnableButtons()
        {
            btnOK.Enabled = lstProfiles.SelectedIndex >= 0;
        }

        public string SelectedProfileName
        {
            // Throws when SelectedIndex is -1. Its only caller is the OK handler, and OK is
            // enabled only while a row is selected.
            get => (string)lstProfiles.Items[lstProfiles.SelectedIndex];
        }

    }
}
