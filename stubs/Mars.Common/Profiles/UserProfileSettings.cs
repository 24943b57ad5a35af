// Stand-in for the shared library's choice of the groups a user may put into a profile.
using System.Collections.Generic;
using System.Linq;

namespace Mars.Common.Profiles
{
	public static class UserProfileSettings
	{
		private static readonly SettingsType[] profileTypes =
		{
			SettingsType.Camera,
			SettingsType.CropFrame,
			SettingsType.ImageResizing,
			SettingsType.ImageCorrection,
			SettingsType.Measurements,
			SettingsType.Application
		};

		/// <summary>
		/// The profile groups that cover at least one setting of the modules known to the store.
		/// </summary>
		public static IEnumerable<SettingsType> AllowedTypes
		{
			get { return profileTypes.Where(CoreSettingsProvider.HasSettingsFor).ToArray(); }
		}
	}
}
