/*
 * Holds the state shared by both wizard pages: one page fills SettingsTypes, the other fills Name,
 * and the wizard's Finish reads both.
 */
using System.Collections.Generic;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Core.Profiles.Wizard
{
    internal class ProfileCreationData
    {
        public List<SettingsType> SettingsTypes { get; set; }
        public string Name { get; set; }

        public ProfileCreationData()
        {
            SettingsTypes = new List<SettingsType>();
        }
    }
}
