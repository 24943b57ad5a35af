/*
 * Two-page wizard that creates a profile. The first page collects settings types and the second a
 * name, both writing into one shared ProfileCreationData. On finish, an existing profile with the
 * same name is deleted only if the user confirms a warning. The wizard then completes and creates
 * the profile from the collected data.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Mars.Common.Wizard;
using Mars.Common.Logging;

using Mars.inPhoto.Core.Profiles.Wizard;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Profiles
{
    [ServiceMeta(RegisterSelf = true, PropertiesAutowired = false)]
    class ProfileCreationWizard : WizardBase, IService
    {
        private readonly IProfilesService profiles;
        private readonly IMessagingService messaging;
        private readonly ProfileCreationData data = new ProfileCreationData();

        public ProfileCreationWizard(IMasterForm masterForm, IProfilesService profiles, IMessagingService messaging) : base(masterForm)
        {
            this.profiles = profiles;
            this.messaging = messaging;
        }

        protected override void CreateWizardPages()
        {
            var firstPage = new Common.Wizard.Page(false);
            Common.Wizard.Page.First = firstPage;
            wizardPages[firstPage] = new ChooseProfileTypePage(data);

            var lastPage = new Common.Wizard.Page();
            Common.Wizard.Page.Last = lastPage;
            // Both pages get the same data instance, so Finish sees the type and name choices
            // together.
            wizardPages[lastPage] = new ChooseProfileNamePage { Data = data };
        }

        private bool ValidateProfileNameDuplication()
        {
            if (profiles.Profiles.Contains(data.Name))
            {
                var msg = string.Format(Resources.ProfilesService_ProfileAlreadyExists, data.Name);
                // Declining returns false, and Finish then returns without calling base.Finish or
                // creating anything.
                if (!messaging.WarnDialog(msg))
                {
                    return false;
                }

                // The old profile is deleted before Create, so the new one takes its name.
                profiles.Delete(data.Name);
            }

            return true;
        }

        protected override void Finish()
        {
            if (!ValidateProfileNameDuplication())
            {
                return;
            }

            base.Finish();

            profiles.Create(data.Name, data.SettingsTypes.ToArray());
        }
    }
}
