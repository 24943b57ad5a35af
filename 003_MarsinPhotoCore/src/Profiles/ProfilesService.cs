/*
 * Forwards profile create, apply, update, rename, delete, copy and listing calls to
 * CoreSettingsProvider. It also keeps the name of the applied profile in the application's user
 * settings. A missing-profile error during Apply is turned into a log entry and an error message
 * instead of an exception.
 */
using Mars.Common.Logging;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Core.Profiles
{
    internal class ProfilesService : IProfilesService, IService
    {
        private readonly Services.IMessagingService messaging;

        public ProfilesService(Services.IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        #region Public Methods

        public void Create(string name, SettingsType[] types)
        {
            CoreSettingsProvider.CreateProfile(name, types);
        }

        public void Apply(string name)
        {
            try
            {
                CoreSettingsProvider.ApplyProfile(name);
                // Set only after ApplyProfile returns, so a failed apply leaves the stored current
                // profile unchanged.
                CurrentProfile = name;
            }
            catch (ProfileNotFoundException ex)
            {
                // Only ProfileNotFoundException is handled here. Any other exception from the
                // provider reaches the caller.
                Log.Error(ex.ToString());
                messaging.Error(ex.Message);
            }
        }

        public void Update(string name)
        {
            CoreSettingsProvider.UpdateProfile(name);
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Asks the provider on every access, so the duplicate-name check in the wizard sees the
        /// list as it is at that moment.
        /// </summary>
        public string[] Profiles => CoreSettingsProvider.AllProfiles();

        public string CurrentProfile
        {
            get => Properties.Settings.Default.Profile;
            private set => Properties.Settings.Default.Profile = value;
        }

        public void ResetCurrentProfile()
        {
            CurrentProfile = string.Empty;
        }

        #endregion

        public IProfileInfo ProfileInfo(string name)
        {
            return CoreSettingsProvider.LoadProfileInfo(name);
        }

        public void Rename(string oldName, string newName)
        {
            CoreSettingsProvider.RenameProfile(oldName, newName);
        }

        public void Delete(string name)
        {
            CoreSettingsProvider.DeleteProfile(name);
        }

        public void Copy(string src, string dst)
        {
            CoreSettingsProvider.CopyProfile(src, dst);
        }
    }
}
