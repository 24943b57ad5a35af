using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reactive.Concurrency;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Concurrency;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.CaptureDestinations
{
    /// <summary>
    /// Puts the processed picture on the clipboard. When a processor added an extra picture, the
    /// user chooses: the original (processed) picture, or the extra one.
    /// </summary>
    public class ClipboardCaptureDestination : ICaptureDestination
    {
        private readonly IScheduler uiScheduler;
        private readonly IMessagingService messaging;

        public ClipboardCaptureDestination(IScheduler uiScheduler, IMessagingService messaging)
        {
            this.uiScheduler = uiScheduler;
            this.messaging = messaging;
        }

        public void Receive(ProcessorContext context)
        {
            var image = context.Preview;
            if (context.Extra != null && !messaging.QuestionDialog(Resources.ClipboardCaptureDestination_PasteOriginalImage))
                image = context.Extra;

            // A copy goes to the clipboard, because the context disposes its pictures afterwards;
            // the clipboard is used from the UI thread, which is STA.
            var copy = new Bitmap(image);
            if (Type.GetType("Mono.Runtime") != null && Environment.OSVersion.Platform == PlatformID.Unix)
                CopyWithXclip(copy);
            else
                uiScheduler.ScheduleAndWait(() => Clipboard.SetImage(copy));
            Log.Info("Image copied to clipboard");
        }

        /// <summary>
        /// Mono's X11 clipboard keeps images to itself (other programs see no formats) and claims
        /// the clipboard again from its message loop, so there the picture goes to xclip alone, as
        /// PNG; xclip then owns the clipboard until the next copy.
        /// </summary>
        private static void CopyWithXclip(Image image)
        {
            try
            {
                var start = new ProcessStartInfo("xclip", "-selection clipboard -t image/png -i")
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true
                };
                using (var process = Process.Start(start))
                {
                    image.Save(process.StandardInput.BaseStream, ImageFormat.Png);
                    process.StandardInput.Close();
                }
            }
            catch (Exception exc)
            {
                Log.WarnFormat("Image could not be handed to xclip: {0}", exc.Message);
            }
        }
    }
}
