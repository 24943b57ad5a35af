using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Mars.Common;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Processing;
using Microsoft.Win32;

namespace Mars.inPhoto.Core.Processors
{
    /// <summary>
    /// Replaces every camera frame with a fixed image when the registry names one; otherwise it
    /// passes frames through untouched.
    /// </summary>
    [ServiceMeta(RegisterSelf = true)]
    public class StillPreviewProcessor : ProcessorBase, IService
    {
        const string StillPreview = "StillPreview";
        readonly Stream memory;

        public StillPreviewProcessor()
        {
            try
            {
                using (var key = AppInfo.OpenAppRegKey())
                {
                    // A missing value is normal and only logged at debug level; memory then stays
                    // null and Process does nothing.
                    if (!key.GetValueNames().Contains(StillPreview))
                    {
                        Log.DebugFormat("{0}: reg key not found: {1}", GetType().Name, StillPreview);
                        return;
                    }
                    var path = (string)key.GetValue(StillPreview);

                    if (!File.Exists(path))
                    {
                        Log.ErrorFormat("Can't load still preview image from {0} : file not found", path);
                        return;
                    }
                    try
                    {
                        using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                        {
                            // The file is copied into memory so the file itself is not held open
                            // after construction.
                            memory = new MemoryStream();
                            Log.DebugFormat("Replacing PREVIEW memory");
                            fs.CopyTo(memory);
                            Log.DebugFormat("Replaced PREVIEW memory");
                        }
                        Log.DebugFormat("Using still preview image from {0}", path);
                    }
                    catch (Exception x)
                    {
                        Log.ErrorFormat("Can't load still preview image from {0} : {1}", path, x);
                    }
                }
            }
            catch (Exception x)
            {
                Log.ErrorFormat("{0} initialization failed: {1}",
                                GetType().Name, x);
            }
        }

        Bitmap CreateFrame()
        {
            // Each call decodes a fresh bitmap, so Preview and Source never share one instance.
            // libgdiplus reads a JPEG whose header gives no resolution as 0 dpi, which no copy of
            // the frame accepts, so such a picture gets the screen's usual 96 dpi.
            // The picture is read from its start, wherever copying or decoding left the stream.
            memory.Position = 0;
            var frame = new Bitmap(memory);
            if (frame.HorizontalResolution <= 0 || frame.VerticalResolution <= 0)
                frame.SetResolution(96, 96);
            return frame;
        }

        public override void Process(ProcessorContext context)
        {
            if (memory != null)
            {
                context.Preview = CreateFrame();
                context.Source = CreateFrame();
            }
        }
    }
}
