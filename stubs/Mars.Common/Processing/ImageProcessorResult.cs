// Stand-in for the shared library's ImageProcessorResult: what one processing run returns.
using System.Collections.Generic;
using System.Drawing;
using ExifUtils.Exif;

namespace Mars.Common.Processing
{
	public class ImageProcessorResult
	{
		public ImageProcessorResult(ImageProcessingOutcome outcome)
		{
			Outcome = outcome;
		}

		public ImageProcessingOutcome Outcome { get; private set; }

		/// <summary>
		/// The processed image, owned by the receiver.
		/// </summary>
		public Bitmap Image { get; set; }

		/// <summary>
		/// An optional second image a processor may produce; null when none.
		/// </summary>
		public Bitmap ExtraImage { get; set; }

		/// <summary>
		/// Resolution for the saved image, or null to use the configured one.
		/// </summary>
		public int? Dpi { get; set; }

		/// <summary>
		/// EXIF tags to write into the saved image.
		/// </summary>
		public List<ExifProperty> Tags { get; } = new List<ExifProperty>();
	}
}
