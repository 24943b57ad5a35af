// Stand-in for the shared library's DeviceType: the kind of camera a program drives.
namespace Mars.Common
{
	public enum DeviceType
	{
		/// <summary>
		/// No device; the default, which skips the single-instance check.
		/// </summary>
		None = 0,

		/// <summary>
		/// A WDM (DirectShow) video camera.
		/// </summary>
		Wdm
	}
}
