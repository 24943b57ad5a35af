using System;
using System.Drawing;
using Mars.inPhoto.Core.Profiles;

namespace Mars.inPhoto.Core.Overlay
{
	/// <summary>
	/// Stands in for the measurements outside capture builds: it offers no menu items and is not
	/// drawn.
	/// </summary>
	class NoMeasurementsOverlayController : MainMeasurementsOverlayController {
		public NoMeasurementsOverlayController()
			: base(() => Rectangle.Empty, new Lazy<IProfilesService>(() => null)) {
		}
	}
}
