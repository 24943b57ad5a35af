using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ExifUtils.Exif.IO;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.CaptureDestinations
{
    /// <summary>
    /// Saves the processed picture, and the extra picture a processor may add, as the file options
    /// say; the external tool marked to run after processing then gets the saved files.
    /// </summary>
    public class FileCaptureDestination : ICaptureDestination
    {
        private readonly Func<IImageSaver> imageSaverFactory;

        /// <summary>
        /// A saver reads the file format once, so each picture gets a new one, made with the
        /// options in force at that moment.
        /// </summary>
        public FileCaptureDestination(Func<IImageSaver> imageSaverFactory)
        {
            this.imageSaverFactory = imageSaverFactory;
        }

        public IExternalToolsService ExternalToolsService { get; set; }

        public void Receive(ProcessorContext context)
        {
            var files = new[] { context.Preview, context.Extra }
                .Where(image => image != null)
                .Select(image => Save(image, context))
                .Where(file => file.HasValue)
                .Select(file => file.Value)
                .ToArray();
            if (files.Length > 0)
                ExternalToolsService?.ExecutePostProcess(files);
        }

        private Maybe<string> Save(Image image, ProcessorContext context)
        {
            var file = imageSaverFactory().Save(image, context);
            // The tags and the resolution given to the picture are written into the file itself,
            // since not every imaging library (libgdiplus) keeps them when it saves: into a JPEG
            // through the EXIF writer, into the other formats' headers the resolution alone.
            if (file.HasValue && IsJpeg(file.Value))
                ExifWriter.AddExifData(file.Value, ExifReader.GetExifData(image));
            else if (file.HasValue && context.Dpi.HasValue)
                ImageFileResolution.Write(file.Value, context.Dpi.Value);
            return file;
        }

        private static bool IsJpeg(string file)
        {
            return Processing.ImageFormatConverter.GetFormatInfo(ImageFormat.Jpeg).Match(Path.GetExtension(file).ToLowerInvariant());
        }
    }
}
