// Stand-in for the shared library's ThumbnailTagsFilter: tells the metadata items that belong to
// an embedded thumbnail.
using System.Drawing.Imaging;

namespace Mars.Common.Processing
{
	public static class ThumbnailTagsFilter
	{
		private const int ThumbnailFirst = 0x5000;
		private const int ThumbnailLast = 0x501B;
		private const int JpegInterchangeFormat = 0x0201;
		private const int JpegInterchangeFormatLength = 0x0202;

		/// <summary>
		/// True for the GDI+ thumbnail tags (0x5000-0x501B) and the offset/length of an embedded
		/// JPEG thumbnail, which would be wrong for any other image.
		/// </summary>
		public static bool IsThumbnailTag(PropertyItem item)
		{
			var id = item.Id;
			return (id >= ThumbnailFirst && id <= ThumbnailLast)
				|| id == JpegInterchangeFormat
				|| id == JpegInterchangeFormatLength;
		}
	}
}
