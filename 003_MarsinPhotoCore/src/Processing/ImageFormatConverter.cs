/*
 * Converts picture files between the formats in one fixed table and answers which extensions can
 * be read. A converter holds one target format and extension. Convert leaves files that already
 * have that extension untouched. Otherwise it saves the image anew under the changed extension,
 * deletes the source and carries the metadata tags over to the new file. The static members expose
 * the same table for format lists, lookups and extension checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Mars.Common.Processing;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Processing
{
    public class ImageFormatConverter : IImageFormatConverter
    {
        private readonly ImageFormat imageFormat;
        private readonly string extension;

        /// <summary>
        /// Default has an empty target extension, so its Convert always returns the name it was
        /// given.
        /// </summary>
        public static ImageFormatConverter Default = new ImageFormatConverter();

        /// <summary>
        /// List order is the index that DestinationFormatProvider reads from the setting, and the
        /// first extension of each entry is the one written.
        /// </summary>
        static readonly List<ImageFormatInfo> formats = new List<ImageFormatInfo>
                                                            {
                                                                new ImageFormatInfo(ImageFormat.Bmp, ".bmp"),
                                                                new ImageFormatInfo(ImageFormat.Gif, ".gif"),
                                                                new ImageFormatInfo(ImageFormat.Jpeg, ".jpg", ".jpeg"),
                                                                new ImageFormatInfo(ImageFormat.Png, ".png"),
                                                                new ImageFormatInfo(ImageFormat.Tiff, ".tif", ".tiff"),
                                                            };

        private ImageFormatConverter()
        {
            extension = string.Empty;
        }

        /// <summary>
        /// Throws ApplicationException when no entry lists the extension.
        /// </summary>
        public ImageFormatConverter(string extension) :
            this(GetFormatInfo(extension))
        {
            
        }
        public ImageFormatConverter(ImageFormatInfo format)
        {
            extension = format.Extension;
            imageFormat = format.ImageFormat;
        }

        public string Convert(string fileName)
        {
            if (ShouldLeaveSourceFileIntact(fileName))
                return fileName;

            var container = new ImageMetadataContainer();
            // Tags are read before the source is deleted, because the file is gone afterwards.
            container.LoadTags(fileName);

            var newName = GetNewName(fileName);

            // The source image is disposed before deletion, since the file stays locked while the
            // image is open.
            using (var sourceImage = Image.FromFile(fileName))
            {
                sourceImage.Save(newName, imageFormat);
            }
            File.Delete(fileName);

            container.RestoreTags(newName, fileName);

            return newName;
        }

        protected bool ShouldLeaveSourceFileIntact(string fileName)
        {
            var noTargetFormat = extension == string.Empty;
            // The comparison ignores case and uses only the written extension, so with a Jpeg
            // target "a.JPG" is left as it is while "a.jpeg" is converted.
            var hasTargetExtension = string.Compare(Path.GetExtension(fileName), extension,
                StringComparison.InvariantCultureIgnoreCase) == 0;
            return noTargetFormat || hasTargetExtension;
        }

        string GetNewName(string fileName)
        {
            return fileName.ChangeExtension(extension);
        }

        static ImageFormatInfo GetFormatInfo(string extension)
        {
            // Match compares exactly, so ".JPG" is not found here, unlike in IsSourceSupported,
            // which lowercases first.
            if (!formats.Exists(x => x.Match(extension)))
                throw new ApplicationException("Image format is not supported: "
                                               + extension);
            return formats.Find(x => x.Match(extension));
        }

        public static ImageFormatInfo[] Infos
        {
            // Each call returns a new array, so callers cannot reorder the table.
            get { return formats.ToArray(); }
        }

        public static string[] DestExtensions
        {
            get { return formats.Select(x => x.Extension).ToArray(); }
        }

        public static string[] SourceExtensions
        {
            // Yields the seven extensions of the table, written ones and aliases together.
            get { return formats.SelectMany(x => x.SourceExtensions).ToArray(); }
        }

        public static bool IsSourceSupported(string path)
        {
            return SourceExtensions.Contains(Path.GetExtension(path).ToLower());
        }

        public static ImageFormatInfo GetFormatInfo(ImageFormat imageFormat)
        {
            // Returns null when the format has no entry.
            return formats.Find(x => x.ImageFormat.Equals(imageFormat));
        }

        [DebuggerDisplay("{Extension}")]
        public class ImageFormatInfo
        {
            public string[] SourceExtensions { get; private set; }
            public ImageFormat ImageFormat { get; private set; }
            public string Extension { get; private set; }

            public ImageFormatInfo(ImageFormat format, string extension, params string[] sourceExtensions)
            {
                Extension = extension;
                ImageFormat = format;
                // The written extension is put first, so it always matches as a source extension
                // too.
                SourceExtensions = new[]{extension}.Concat(sourceExtensions).ToArray();
            }

            public bool Match(string extension)
            {
                return SourceExtensions.Contains(extension);
            }
        }
    }
}
