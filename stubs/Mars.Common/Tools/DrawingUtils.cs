// Stand-in for the shared library's DrawingUtils and Graphics/Bitmap drawing extensions.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Mars.Common.Tools
{
	public static class DrawingUtils
	{
		private static readonly ColorMatrix GrayscaleMatrix = new ColorMatrix(new[]
		{
			new[] { 0.299f, 0.299f, 0.299f, 0, 0 },
			new[] { 0.587f, 0.587f, 0.587f, 0, 0 },
			new[] { 0.114f, 0.114f, 0.114f, 0, 0 },
			new float[] { 0, 0, 0, 1, 0 },
			new float[] { 0, 0, 0, 0, 1 }
		});

		/// <summary>
		/// Grows (ratio &gt; 1) or shrinks the rectangle around its centre.
		/// </summary>
		public static RectangleF Zoom(RectangleF rectangle, float ratio)
		{
			var width = rectangle.Width * ratio;
			var height = rectangle.Height * ratio;
			return new RectangleF(
				rectangle.X + (rectangle.Width - width) / 2,
				rectangle.Y + (rectangle.Height - height) / 2,
				width, height);
		}

		/// <summary>
		/// A new grey copy of the image, of the same size and resolution; the caller disposes it.
		/// </summary>
		public static Bitmap ConvertToGrayscale(Bitmap source)
		{
			var result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
			result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			using (var g = Graphics.FromImage(result))
			using (var attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(GrayscaleMatrix);
				g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height),
					0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
			}
			return result;
		}

		/// <summary>
		/// A small cross at the centre of bounds: each arm a tenth of the shorter side, at least
		/// 5 pixels.
		/// </summary>
		public static void DrawSimpleCenter(this Graphics graphics, Rectangle bounds, Pen pen)
		{
			var arm = Math.Max(5f, Math.Min(bounds.Width, bounds.Height) / 10f);
			var centerX = bounds.Left + bounds.Width / 2f;
			var centerY = bounds.Top + bounds.Height / 2f;
			graphics.DrawLine(pen, centerX - arm, centerY, centerX + arm, centerY);
			graphics.DrawLine(pen, centerX, centerY - arm, centerX, centerY + arm);
		}

		/// <summary>
		/// Writes the text across the middle of the image, large, half-transparent and at an
		/// angle, so it marks the picture without hiding it.
		/// </summary>
		public static void DrawDemoText(this Image image, string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			using (var g = Graphics.FromImage(image))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				var diagonal = (float) Math.Sqrt(image.Width * (double) image.Width + image.Height * (double) image.Height);
				var angle = (float) (-Math.Atan2(image.Height, image.Width) * 180 / Math.PI);
				using (var font = new Font(FontFamily.GenericSansSerif, 100f, FontStyle.Bold, GraphicsUnit.Pixel))
				{
					// The font is sized so the text spans about 70% of the diagonal.
					var measured = g.MeasureString(text, font);
					var size = Math.Max(8f, 100f * diagonal * 0.7f / Math.Max(1f, measured.Width));
					using (var fitted = new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold, GraphicsUnit.Pixel))
					using (var brush = new SolidBrush(Color.FromArgb(96, Color.White)))
					using (var shadow = new SolidBrush(Color.FromArgb(96, Color.Black)))
					using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
					{
						g.TranslateTransform(image.Width / 2f, image.Height / 2f);
						g.RotateTransform(angle);
						var offset = Math.Max(1f, size / 30f);
						g.DrawString(text, fitted, shadow, new PointF(offset, offset), format);
						g.DrawString(text, fitted, brush, PointF.Empty, format);
					}
				}
			}
		}
	}
}
