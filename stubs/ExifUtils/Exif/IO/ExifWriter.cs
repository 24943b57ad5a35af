// Stand-in for the EXIF library's ExifWriter. libgdiplus (Mono) keeps no property items on a
// picture made in memory and writes none into the JPEG files it saves, so the properties given
// for a picture are kept beside it, and are written into a saved JPEG file by this stand-in's own
// EXIF writer.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ExifUtils.Exif.IO
{
    public static class ExifWriter
    {
        private static readonly ConditionalWeakTable<Image, ExifPropertyCollection> Added =
            new ConditionalWeakTable<Image, ExifPropertyCollection>();

        /// <summary>
        /// A property with the same tag given before is replaced. The picture is not changed: the
        /// properties reach a file through AddExifData(file, ExifReader.GetExifData(image)) once
        /// the picture is saved.
        /// </summary>
        public static void AddExifData(Image image, ExifProperty property)
        {
            lock (Added)
            {
                Added.GetOrCreateValue(image).Set(property);
            }
        }

        /// <summary>
        /// Rewrites the JPEG file's EXIF block with the properties added to (or replacing) the
        /// tags of its first IFD; pointers to further IFDs are dropped. A resolution also goes to
        /// the JFIF header, which is where libgdiplus reads it from.
        /// </summary>
        public static void AddExifData(string jpegFile, IEnumerable<ExifProperty> properties)
        {
            File.WriteAllBytes(jpegFile, JpegExif.Write(File.ReadAllBytes(jpegFile), properties));
        }

        internal static ExifProperty[] AddedTo(Image image)
        {
            lock (Added)
            {
                return Added.TryGetValue(image, out var properties) ? properties.ToArray() : new ExifProperty[0];
            }
        }
    }
}
