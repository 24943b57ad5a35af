/*
 * Writes EXIF metadata into a GDI+ image through ExifUtils. It sets horizontal and vertical
 * resolution as a whole-number rational in inches, and sets the Software tag.
 */
using System.Drawing;
using ExifUtils;
using ExifUtils.Exif;
using ExifUtils.Exif.IO;

namespace Mars.inPhoto.Core.Processing.Exif {
	public static class ExifHelper {
		public static void SetImageResolution(Image image, int resolution) {
			SetResolution(image, resolution, ExifTag.XResolution);
			SetResolution(image, resolution, ExifTag.YResolution);
			SetResolutionUnit(image);
		}

		static void SetResolution(Image image, int resolution, ExifTag tag) {
			// Stored as resolution/1, e.g. 300 becomes 300/1; the unit tag written afterwards
			// makes that per inch.
			var rational = new Rational<int>(resolution, 1);
			var exifResolutionProperty = new ExifProperty(tag, rational) {
				Type = ExifType.Rational
			};
			ExifWriter.AddExifData(image, exifResolutionProperty);
		}

		static void SetResolutionUnit(Image image) {
			var prop = new ExifProperty(ExifTag.ResolutionUnit, TagValues.ExifTagResolutionUnit.Inch);
			ExifWriter.AddExifData(image, prop);
		}

		public static void SetSoftware(Image image) {
			var prop = new ExifProperty(ExifTag.Software, "inPhoto") {
				Type = ExifType.Ascii
			};
			ExifWriter.AddExifData(image, prop);
		}
	}
}
