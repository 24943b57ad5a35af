/*
 * Single entry point for the profile screens. Each method obtains a wizard, manager form,
 * selection menu or update form from its factory at the moment of the request, then runs it,
 * rather than holding one from construction.
 */
using Mars.inPhoto.Core.Profiles.Wizard;
using System;
using System.Drawing;

namespace Mars.inPhoto.Core.Profiles
{
    internal class ProfilesUI : IProfilesUI, IService
    {
        /// <summary>
        /// Autofac resolves these Func factories only when they are invoked, so constructing
        /// ProfilesUI creates none of the screens.
        /// </summary>
        readonly Func<ProfileCreationWizard> wizardFactory;
        readonly Func<ProfilesManagerForm> managerFactory;
        readonly Func<ProfileSelectionMenu> menuFactory;
        readonly Func<UpdateProfileForm> updaterFactory;

        public ProfilesUI(
            Func<ProfileCreationWizard> wizardFactory,
            Func<ProfilesManagerForm> managerFactory, 
            Func<ProfileSelectionMenu> menuFactory, 
            Func<UpdateProfileForm> updaterFactory
            )
        {
            this.wizardFactory = wizardFactory;
            this.managerFactory = managerFactory;
            this.menuFactory = menuFactory;
            this.updaterFactory = updaterFactory;
        }

        public void NewProfile()
        {
            wizardFactory().Execute();
        }

        public void ShowManager()
        {
            // ShowDialog is modal, so ShowManager returns only after the dialog closes;
            // ShowUpdateProfile behaves the same way.
            using (var manager = managerFactory())
                manager.ShowDialog();
        }

        public void ShowSelectProfileMenu(Point location)
        {
            menuFactory().Show(location);
        }

        public void ShowUpdateProfile()
        {
            using (var updater = updaterFactory())
                updater.ShowDialog();
        }
    }
}
