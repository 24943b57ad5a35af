/*
 * User-facing profile actions: a new-profile prompt, the profile manager, an update prompt, and a
 * selection menu shown at a given Point.
 */
using System.Drawing;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Profiles
{
    public interface IProfilesUI : IService
    {
        void NewProfile();

        void ShowManager();

        void ShowSelectProfileMenu(Point location);

        void ShowUpdateProfile();
    }
}
