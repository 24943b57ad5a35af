using System.Drawing.Imaging;
using System.IO;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Messaging.Twain;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.CaptureDestinations
{
    /// <summary>
    /// Hands the processed picture to the TWAIN data source: it is written to TransferFile as a
    /// bitmap and the transfer signal is sent. With TwainBackup on, it is also saved as a file.
    /// </summary>
    public class TwainCaptureDestination : ICaptureDestination
    {
        private readonly FileCaptureDestination backup;

        public TwainCaptureDestination(FileCaptureDestination backup)
        {
            this.backup = backup;
        }

        /// <summary>
        /// Where the data source picks the picture up.
        /// </summary>
        public static string TransferFile => Path.Combine(Path.GetTempPath(), "inPhotoTwain.bmp");

        public void Receive(ProcessorContext context)
        {
            var file = TransferFile;
            context.Preview.Save(file, ImageFormat.Bmp);
            if (context.Dpi.HasValue)
                ImageFileResolution.Write(file, context.Dpi.Value);
            Log.InfoFormat("Image for TWAIN written to '{0}'", file);
            TwainMessenger.Instance.NotifyTwainTransfer();

            if (Settings.Default.TwainBackup)
                backup.Receive(context);
        }
    }
}
