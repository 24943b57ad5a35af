using System.Drawing;
using System.Linq;
using AForge.Video.DirectShow;

namespace Mars.inPhoto.Wdm
{
	public static class VideoCapabilitiesExtensions
	{
		/// <summary>
		/// The capability with exactly this frame size, or null when there is none, which leaves
		/// the device at its default.
		/// </summary>
		public static VideoCapabilities FindBy(this VideoCapabilities[] capabilities, Size frameSize)
		{
			return capabilities.FirstOrDefault(c => c.FrameSize == frameSize);
		}
	}
}
