/*
 * Renders a capability's frame size, bit depth, and average and maximum frame rates as one braced
 * log string.
 */
using AForge.Video.DirectShow;
using Mars.Common.Tools;

namespace Mars.inPhoto.Wdm
{
	public static class FormattingExtensions
	{
		public static string Format(this VideoCapabilities capabilities)
		{
			return $"{{ {capabilities.FrameSize.Format(throwIfEmpty:true)}@{capabilities.BitCount}bpp, " +
				$"FrameRate: Avg={capabilities.AverageFrameRate}, Max={capabilities.MaximumFrameRate} }}";
		}
	}
}
