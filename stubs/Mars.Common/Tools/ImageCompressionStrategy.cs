// Stand-in for the shared library's JPEG compression strategies used when saving images.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Mars.Common.Tools
{
	/// <summary>
	/// Execute chooses the settings for the image; then image.Save(path, Encoder, EncoderParams).
	/// </summary>
	public interface IImageCompressionStrategy
	{
		void Execute(Image image);

		ImageCodecInfo Encoder { get; }

		EncoderParameters EncoderParams { get; }
	}

	/// <summary>
	/// One fixed compression level: 0 (best quality) to 100 (smallest file).
	/// </summary>
	public class ConstImageCompressionStrategy : IImageCompressionStrategy
	{
		private readonly int compression;

		public ConstImageCompressionStrategy(int compression)
		{
			this.compression = compression;
		}

		public ImageCodecInfo Encoder { get { return JpegQuality.Codec; } }

		public EncoderParameters EncoderParams { get; private set; }

		public void Execute(Image image)
		{
			EncoderParams = JpegQuality.Parameters(compression);
		}
	}

	/// <summary>
	/// Starts at the normal compression level and raises it, up to the maximum, until the encoded
	/// image is no larger than the limit in bytes. Throws ArgumentOutOfRangeException when even
	/// the maximum level gives a larger file.
	/// </summary>
	public class AdaptiveImageCompressionStrategy : IImageCompressionStrategy
	{
		private const int Step = 5;
		private readonly int maxCompression;
		private readonly int normalCompression;
		private readonly long limit;

		public AdaptiveImageCompressionStrategy(int maxCompression, int normalCompression, long limit)
		{
			this.maxCompression = maxCompression;
			this.normalCompression = normalCompression;
			this.limit = limit;
		}

		public ImageCodecInfo Encoder { get { return JpegQuality.Codec; } }

		public EncoderParameters EncoderParams { get; private set; }

		public void Execute(Image image)
		{
			var compression = Math.Min(normalCompression, maxCompression);
			while (true)
			{
				var parameters = JpegQuality.Parameters(compression);
				using (var stream = new MemoryStream())
				{
					image.Save(stream, Encoder, parameters);
					// The EXIF block the saved file gets counts too.
					if (ExifUtils.Exif.IO.JpegExif.Write(stream.ToArray(), ExifUtils.Exif.IO.ExifReader.GetExifData(image)).Length <= limit)
					{
						EncoderParams = parameters;
						return;
					}
				}
				parameters.Dispose();
				if (compression >= maxCompression)
					throw new ArgumentOutOfRangeException("limit", limit,
						"The image does not fit the size limit even at the maximum compression");
				compression = Math.Min(maxCompression, compression + Step);
			}
		}
	}

	internal static class JpegQuality
	{
		public static ImageCodecInfo Codec
		{
			get { return ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid); }
		}

		/// <summary>
		/// Compression 0..100 becomes JPEG quality 100..0.
		/// </summary>
		public static EncoderParameters Parameters(int compression)
		{
			var quality = 100L - Math.Max(0, Math.Min(100, compression));
			var parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
			return parameters;
		}
	}
}
