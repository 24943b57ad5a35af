// Stand-in for the EXIF library's ExifReader: the EXIF tags of a picture or of a JPEG file.
using System.Drawing;
using System.IO;
using System.Linq;

namespace ExifUtils.Exif.IO
{
    public static class ExifReader
    {
        /// <summary>
        /// The picture's own property items (under Mono only a picture loaded from a file has
        /// any), overlaid with the properties given to ExifWriter for it. With no tags given, all
        /// are returned.
        /// </summary>
        public static ExifPropertyCollection GetExifData(Image image, params ExifTag[] tags)
        {
            var result = new ExifPropertyCollection();
            foreach (var item in image.PropertyItems)
            {
                var type = (ExifType) item.Type;
                var size = ExifCodec.SizeOf(type);
                if (size > 0 && item.Value != null)
                {
                    result.Set(ExifCodec.Decode((ExifTag) item.Id, type, item.Value, 0, item.Value.Length / size, true));
                }
            }
            foreach (var property in ExifWriter.AddedTo(image))
            {
                result.Set(property);
            }
            return Select(result, tags);
        }

        /// <summary>
        /// The tags of the first IFD of the JPEG file's EXIF block.
        /// </summary>
        public static ExifPropertyCollection GetExifData(string jpegFile, params ExifTag[] tags)
        {
            return Select(JpegExif.Read(File.ReadAllBytes(jpegFile)), tags);
        }

        private static ExifPropertyCollection Select(ExifPropertyCollection properties, ExifTag[] tags)
        {
            if (tags == null || tags.Length == 0)
            {
                return properties;
            }
            var result = new ExifPropertyCollection();
            foreach (var property in properties.Where(p => tags.Contains(p.Tag)))
            {
                result.Add(property);
            }
            return result;
        }
    }
}
