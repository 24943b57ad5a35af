/*
 * Copies metadata onto an image about to be saved. First come the source's property items minus
 * thumbnail tags, then the context's collected EXIF tags. Then any orientation tag is set to
 * Normal, and finally the resolution is taken from the context's Dpi.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using ExifUtils.Exif;
using ExifUtils.Exif.IO;
using Mars.Common.Processing;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Processing {
	public static class TagManager {
		public static void ApplyTagsTo(this ProcessorContext context, Image image) {
			SetPropertyItems(image, context);

			Resolution.SetInImage((Bitmap) image, context.Dpi);
		}

		static void SetPropertyItems(Image image, ProcessorContext context) {
			try {
				context.PropertyItems.Where(PropertyItemFilter).ForEach(image.SetPropertyItem);
			}
			catch (System.NotSupportedException) {
				// libgdiplus (Mono) takes no property items on a bitmap made in memory.
			}
			context.Tags.ForEach(exifProperty => ExifWriter.AddExifData(image, exifProperty));

			// Runs after both copies so that an orientation tag from either source is seen.
			FixImageOrientation(image);
		}

		static void FixImageOrientation(Image image) {
			var exifTagOrientation = ExifTag.Orientation;
			if (ExifReader.GetExifData(image, exifTagOrientation).Contains(exifTagOrientation)) {
				var exifProperty = new ExifProperty(exifTagOrientation, TagValues.ExifTagOrientation.Normal);
				ExifWriter.AddExifData(image, exifProperty);
			}
		}

		static bool PropertyItemFilter(PropertyItem item) {
			return !ThumbnailTagsFilter.IsThumbnailTag(item);
		}
	}
}
