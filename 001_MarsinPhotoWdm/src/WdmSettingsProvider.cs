/*
 * Settings provider for this module, bound to the shared module id.
 */
using Mars.Common.Profiles;

namespace Mars.inPhoto.Wdm
{
	public class WdmSettingsProvider : CoreSettingsProvider
	{
		public WdmSettingsProvider() : base(WdmModuleAppSettings.WdmModuleId) {}
	}
}
