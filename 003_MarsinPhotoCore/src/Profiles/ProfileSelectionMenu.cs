/*
 * Builds a new context menu of saved profiles on every Show call, so it always reflects the
 * service's current list, and applies a profile by name when its entry is clicked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Profiles
{
    [ServiceMeta(RegisterSelf = true, PropertiesAutowired = false)]
    public class ProfileSelectionMenu : IService
    {
        private readonly IProfilesService profilesService;
        private readonly IMainForm mainForm;

        public ProfileSelectionMenu(IProfilesService profilesService, IMainForm mainForm)
        {
            this.profilesService = profilesService;
            this.mainForm = mainForm;
        }

        public void Show(Point location)
        {
            // Each closure captures its own name from the Select parameter, so a click applies the
            // entry that was clicked.
            var items = new List<MenuItem>(
                profilesService.Profiles.Select(name => new MenuItem(name, (s, e) => profilesService.Apply(name))));
            
            if (items.Any())
            {
                // show reset profile menu item as long as there is current profile
                if (!string.IsNullOrEmpty(profilesService.CurrentProfile))
                {
                    // In Windows Forms menus a "-" caption renders as a separator. The reset entry
                    // appears only when profiles exist and the current profile is non-empty.
                    items.Add(new MenuItem("-"));
                    items.Add(new MenuItem(Resources.ProfileSelection_ResetProfile, (s, e) => 
                        profilesService.ResetCurrentProfile()));
                }
            }
            else
            {
                // With no profiles, a single disabled entry stands in for the list.
                items.Add(new MenuItem(Resources.ProfileSelection_NoProfiles) {Enabled = false});
            }

            var menu = new ContextMenu(items.ToArray());
            // The location is taken relative to the main form's RightPanel, not the screen.
            menu.Show(mainForm.RightPanel, location);
        }
    }
}
