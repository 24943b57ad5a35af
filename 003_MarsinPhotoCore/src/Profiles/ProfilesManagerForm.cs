/*
 * Dialog for inspecting and managing saved profiles. Selecting a name fills the read-only text box
 * and the location label from ProfileInfo, and the Set, Rename and Delete buttons act on that
 * selection through the profiles service. Every list reload clears the selection, which disables
 * the action buttons again, so the handlers only run while an item is selected. The messaging
 * service is kept only by the handler closures, not in a field.
 */
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Profiles
{
    [ServiceMeta(RegisterSelf = true, PropertiesAutowired = false)]
    public partial class ProfilesManagerForm : Form, IService
    {
        private readonly IProfilesService profilesService;

        public ProfilesManagerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to the designer constructor builds the controls before any handler is attached
        /// to them.
        /// </summary>
        public ProfilesManagerForm(IProfilesService profilesService, IMessagingService messagingService) : this()
        {
            this.profilesService = profilesService;

            lstProfiles.SelectedIndexChanged += (s, e) =>
            {
                EnableButtons();
                UpdateContent();
            };

            btnClose.Click += (s, e) => Close();

            btnSet.Click += (s, e) =>
            {
                profilesService.Apply(SelectedProfileName);
                messagingService.Info(string.Format(Resources.ProfileWasAppliedSuccessfully, SelectedProfileName));
            };

            btnRename.Click += (s, e) =>
            {
                var newName = messagingService.InputDialog(
                    Resources.RenameProfile, 
                    Resources.EnterProfileName);

                // IsNothing means the input dialog returned no name, and nothing is renamed.
                if (newName.IsNothing) return;

                // The name is read before LoadProfiles resets SelectedIndex to -1; reading
                // SelectedProfileName afterwards would index the list at -1 and throw.
                var selectedName = SelectedProfileName;

                profilesService.Rename(selectedName, newName.Value);

                LoadProfiles();

                messagingService.Info(
                    string.Format(
                        Resources.ProfileHasBeenSuccessfullyRenamed, 
                        selectedName, 
                        newName.Value));

            };

            btnDelete.Click += (s, e) =>
            {
                var question = string.Format(
                    Resources.ProfilesManagerForm_ConfirmDeleteProfile, 
                    SelectedProfileName);

                // WarnDialog returns false when the user declines, which leaves the profile in
                // place; the name is then captured before the reload, as in Rename.
                if (!messagingService.WarnDialog(question)) return;

                var name = SelectedProfileName;

                profilesService.Delete(name);

                LoadProfiles();

                messagingService.Info(string.Format(
                    Resources.ProfileHasBeenDeletedSuccessfully, 
                    name));
            };
        }

        private void EnableButtons()
        {
            btnSet.Enabled = btnRename.Enabled = btnDelete.Enabled = IsProfileSelected;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            LoadProfiles();
        }

        private void LoadProfiles()
        {
            lstProfiles.Items.Clear();
            lstProfiles.Items.AddRange(profilesService.Profiles);
            // Starting unselected keeps Set, Rename and Delete disabled until the user picks an
            // entry. EnableButtons and UpdateContent are then called directly.
            lstProfiles.SelectedIndex = -1;
            EnableButtons();
            UpdateContent();
        }

        private void UpdateContent()
        {
            if (IsProfileSelected)
            {
                var profileInfo = profilesService.ProfileInfo(SelectedProfileName);
                lblLocation.Text = profileInfo.Location;
                txtContent.Text = profileInfo.Content;
            }
            else
            {
                txtContent.Text = "";
                lblLocation.Text = "...";
            }
        }

        private bool IsProfileSelected => lstProfiles.SelectedIndex >= 0;
        /// <summary>
        /// Valid only while IsProfileSelected holds; at index -1 the indexer throws.
        /// </summary>
        private string SelectedProfileName => (string) lstProfiles.Items[lstProfiles.SelectedIndex];
    }
}
