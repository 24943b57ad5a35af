using System.Drawing;
using System.Linq;
using Mars.Common;
using Mars.Common.Profiles;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
	/// <summary>
	/// The video camera program: WDM cameras, with the Wdm module's settings besides the core's.
	/// </summary>
	public class WdmApplication : InphotoApplication<CameraList, ApplicationController>
	{
		private const byte AppCode = 3;

		public WdmApplication() : base(DeviceType.Wdm) {}

		protected override byte GetAppCode()
		{
			return AppCode;
		}

		protected override Icon GetAppIcon()
		{
			return SystemIcons.Application;
		}

		protected override ModuleAppSettings[] GetModulesSettings()
		{
			return base.GetModulesSettings().Concat(new ModuleAppSettings[] { new WdmModuleAppSettings() }).ToArray();
		}
	}
}
