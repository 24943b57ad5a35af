using System;
using System.Reactive.Subjects;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Protection;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Locked mode and lock on exit live in the settings; the admin password lives in LockData.
    /// Leaving locked mode needs the password when one is set; entering it never does.
    /// </summary>
    public class AuthorizationService : IAuthorizationService
    {
        private readonly Subject<bool> lockedModeChanged = new Subject<bool>();
        private readonly Subject<bool> lockOnExitChanged = new Subject<bool>();
        private readonly IMessagingService messaging;

        public AuthorizationService(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        /// <summary>
        /// True at once when no password is set. Otherwise the password is asked until it is
        /// right, or until the user cancels or declines to try again.
        /// </summary>
        public bool RequestAdminRights()
        {
            var password = LockData.Password;
            if (string.IsNullOrEmpty(password))
                return true;

            while (true)
            {
                using (var form = new FormPassword())
                {
                    form.SetPasswordMode(false, null);
                    if (form.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                        return false;
                    if (form.Password == password)
                        return true;
                }

                if (!messaging.QuestionDialog(Resources.Main_PasswordIncorrect))
                    return false;
            }
        }

        public bool LockedMode
        {
            get { return Settings.Default.LockedMode; }
            set
            {
                if (Settings.Default.LockedMode == value)
                    return;
                Settings.Default.LockedMode = value;
                Settings.Default.Save();
                lockedModeChanged.OnNext(value);
            }
        }

        public IObservable<bool> LockedModeChanged => lockedModeChanged;

        /// <summary>
        /// Sets, changes or (left empty) removes the admin password. The dialog opens with the
        /// current password filled in; the new one must be typed twice alike.
        /// </summary>
        public void ChangePassword()
        {
            using (var form = new FormPassword())
            {
                form.SetPasswordMode(true, LockData.Password);
                if (form.ShowDialog(Form.ActiveForm) == DialogResult.OK)
                    LockData.Password = form.Password;
            }
        }

        public void ToggleLockedMode()
        {
            if (!LockedMode)
                LockedMode = true;
            else if (RequestAdminRights())
                LockedMode = false;
        }

        public bool LockOnExit => Settings.Default.LockOnExit;

        public IObservable<bool> LockOnExitChanged => lockOnExitChanged;

        public void ToggleLockOnExit()
        {
            var value = !Settings.Default.LockOnExit;
            Settings.Default.LockOnExit = value;
            Settings.Default.Save();
            lockOnExitChanged.OnNext(value);
        }

        /// <summary>
        /// With lock on exit on, the program is left locked, so the next start is locked.
        /// </summary>
        public void HandleApplicationExit()
        {
            if (LockOnExit)
                LockedMode = true;
        }
    }
}
