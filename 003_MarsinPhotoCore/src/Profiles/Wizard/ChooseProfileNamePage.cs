/*
 * Wizard page where the user types the profile name, checked with FileNameValidator on every text
 * change. A valid name is written to the shared creation data and marks the page ready. An invalid
 * one shows an error icon listing the disallowed characters, clears the stored name and marks the
 * page not ready.
 */
using System.Windows.Forms;

using Mars.Common.Wizard;
using Mars.Common.Tools;

using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Profiles.Wizard
{
    internal partial class ChooseProfileNamePage : WizardPageBase
    {

        public ChooseProfileNamePage()
        {
            InitializeComponent();

            Title = Resources.ChooseProfileNamePage_Title;
            Description = Resources.ChooseProfileNamePage_Description;

            txtProfileName.TextChanged += new System.EventHandler(OnProfileNameTextChanged);
        }

        private void OnProfileNameTextChanged(object sender, System.EventArgs e)
        {
            FileNameValidator validator = new FileNameValidator();
            if (validator.ValidateFileName(txtProfileName.Text))
            {
                errorProvider.SetError(txtProfileName, null);
                // Data must be assigned before the user types; the wizard sets it when it creates
                // the page.
                Data.Name = txtProfileName.Text;
                OnReady(true);
            }
            else
            {
                // Display error
                string message = string.Format(Resources.ProfileNameHasInvalidChars, validator.InvalidFileNameChars);
                errorProvider.SetError(txtProfileName, message);
                Data.Name = "";
                OnReady(false);
            }
        }

        internal ProfileCreationData Data { get; set; }
    }

}
