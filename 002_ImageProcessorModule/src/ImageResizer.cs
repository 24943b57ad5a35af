/*
 * Scales a BGR image with linear interpolation so that it fits given bounds while keeping its
 * aspect ratio.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using Mars.Common.Tools;
using System;
using System.Drawing;

namespace ImageProcessorModule
{
	class ImageResizer
	{
		public Image<Bgr, byte> Resize(Image<Bgr, byte> image, Size bounds)
		{
            var resultSize = CalcResultSize(image.Size, bounds);
            return image.Resize(resultSize.Width, resultSize.Height, Emgu.CV.CvEnum.Inter.Linear);
        }

		private Size CalcResultSize(Size imageSize, Size bounds)
		{
            // Example: a 400x300 image in 200x200 bounds gives ratio 1.333, a width-bound
            // candidate of 200x150 and a height-bound candidate of 267x200; FillsIn decides
            // between them.
            double ratio = (double)imageSize.Width / imageSize.Height;
            var widthBoundSize = new Size(
				bounds.Width,
				(int)Math.Round(bounds.Width / ratio)
			);
			var heightBoundSize = new Size(
				(int)Math.Round(bounds.Height * ratio),
				bounds.Height
			);

			var result = widthBoundSize.FillsIn(bounds)
				? widthBoundSize
				: heightBoundSize;
			// last resort clamps:
			if (result.Width == bounds.Width && result.Height + 1 == bounds.Height)
				result.Height = bounds.Height;
			// A result one pixel short of the bounds on a single side, left by rounding, is
			// snapped to the full bound, e.g. 199x200 in 200x200 becomes 200x200.
			if (result.Width + 1 == bounds.Width && result.Height == bounds.Height)
				result.Width = bounds.Width;

			// Each side is kept at 5 pixels or more, so very thin or tiny bounds still yield a
			// usable size.
			result.Width = Math.Max(5, result.Width);
			result.Height = Math.Max(5, result.Height);

			return result;
		}
	}
}
