/*
 * Copies a DirectShow device's name, and its moniker string as the ID.
 */
using AForge.Video.DirectShow;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
	public class CameraInfo : CameraInfoBase
	{
		public CameraInfo(FilterInfo filterInfo)
		{
			Name = filterInfo.Name;
			ID = filterInfo.MonikerString;
		}
	}
}
