/*
 * Binds the core settings provider to this module by passing the module id to its base.
 */
using Mars.Common.Profiles;

namespace ImageProcessorModule
{
	public class IPMSettingsProvider : CoreSettingsProvider
	{
		public IPMSettingsProvider() : base(IMPModuleAppSettings.IMPModuleId)
		{
		}
	}
}
