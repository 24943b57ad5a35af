/*
 * Applies a DPI value to bitmaps and decides which value applies: an explicit DPI wins, then the
 * configured one when it is enabled, else none.
 */
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    public static class Resolution
    {
        public static void SetInImage(System.Drawing.Bitmap image, int? dpi)
        {
            // Null leaves the image as it is; otherwise the EXIF data and the bitmap resolution
            // both get the value.
            if (dpi.HasValue)
            {
                Exif.ExifHelper.SetImageResolution(image, dpi.Value);
                image.SetResolution(dpi.Value, dpi.Value);
            }
        }

        public static int? GetEffectiveDpi(int? dpi)
        {
            return dpi ?? GetConfiguredDpi();
        }

        static int? GetConfiguredDpi()
        {
            return Settings.Default.SetImageResolution
                       ? Settings.Default.ImageResolution
                       : (int?) null;
        }
    }
}
