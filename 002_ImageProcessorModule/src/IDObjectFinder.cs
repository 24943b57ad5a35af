/*
 * Wraps one native face-detector handle, created when the object is constructed and used to find a
 * face in a bitmap. The bitmap is encoded as BMP bytes and passed to the native finder, whose
 * corner coordinates are turned into a rectangle. The handle is released once, by Dispose or else
 * by the finalizer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.Common.Logging;
using Mars.Common.Tools;
using System.Runtime.InteropServices;

namespace ImageProcessorModule
{
    internal sealed class IDObjectFinder : IDisposable
    {        
        /// <summary>
        /// Created with every instance, so each IDObjectFinder must be disposed to free its native
        /// detector.
        /// </summary>
        readonly IntPtr faceDetector = DlibFaceDetectLib.make();
        private bool disposed;

        public Rectangle GetObjectRectangle(Bitmap image)
        {
            return FindFace(image);
        }

        private Rectangle FindFace(Bitmap image)
        {
            using (var memStream = new MemoryStream())
            {
                image.Save(memStream, ImageFormat.Bmp);

                // GetBuffer hands over the stream's backing array without copying it.
                var bytes = memStream.GetBuffer();

                try {
                    int left, top, right, bottom;
                    int res = DlibFaceDetectLib.find_face(faceDetector, bytes, bytes.Length, 
                                                          out left, out top, out right, out bottom);

                    // A result of 0 means no face. Otherwise the corners become position and size,
                    // e.g. left 10, right 110 gives width 100.
                    return res == 0 ? Rectangle.Empty : 
                            new Rectangle(left, top, right - left, bottom - top);
                }
                catch (SEHException) {
                    return Rectangle.Empty;
                }                
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running after an explicit release.
            GC.SuppressFinalize(this);
        }

        ~IDObjectFinder()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The flag is set before release, so the handle is freed at most once even if
                // Dispose is called again.
                disposed = true;
                DlibFaceDetectLib.release(faceDetector);
            }
        }
    }
}
