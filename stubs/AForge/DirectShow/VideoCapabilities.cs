// Stand-in for the AForge.Video.DirectShow library: one frame format a camera offers.
using System.Drawing;

namespace AForge.Video.DirectShow
{
	public class VideoCapabilities
	{
		internal VideoCapabilities(Size frameSize, int bitCount, int frameRate)
		{
			FrameSize = frameSize;
			BitCount = bitCount;
			AverageFrameRate = frameRate;
			MaximumFrameRate = frameRate;
		}

		public Size FrameSize { get; }
		public int BitCount { get; }
		public int AverageFrameRate { get; }
		public int MaximumFrameRate { get; }
	}
}
