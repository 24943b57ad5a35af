/*
 * Draws the face detection result onto the preview. With the frame shown and a face found, the
 * picture turns grayscale except for the crop area, which keeps its colors. The face is outlined
 * in yellow and the crop is framed in green, or in red when NotFit is set. When detection ran
 * without finding a face, the picture gets only a small yellow mark. The drawing goes into a new
 * bitmap, which replaces the old preview after that preview is disposed.
 */
using System;
using System.Drawing;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public class FaceDrawingProcessor : ProcessorBase
    {
        readonly Pen yellowPen = new Pen(Brushes.Yellow, 1);
        readonly Pen greenPen = new Pen(Brushes.Green, 2);
        readonly Pen redPen = new Pen(Brushes.Red, 2);
        readonly Rectangle noFaceMark = new Rectangle(20, 20, 4, 4);
        const int CropPenWidth = 2;

        public bool ShowFaceFrame{ get; set; }

        #region Overrides of ProcessorBase

        public override void Process(ProcessorContext context)
        {
            lock (SyncRoot)
            {
                try
                {
                    DrawFace(context);
                }
                catch (Exception x)
                {
                    Log.ErrorFormat("Error in FaceDrawingProcessor: {0}\r\n{1}",
                        x, x.StackTrace);
                    throw;
                }
            }
        }

        private void DrawFace(ProcessorContext context)
        {
            var baseImage = context.Preview;
            var info = context.FaceDetectionResult;
            if (baseImage == null)
                throw new ArgumentNullException("image");

            // No result, a hidden frame or a NotDetected state leave the preview untouched.
            if (info == null)
                return;

            if (!ShowFaceFrame || 
                info.State == FaceDetectionState.NotDetected)
            {
                return;
            }

            var newImage = new Bitmap(baseImage.Width, baseImage.Height,
                                      baseImage.PixelFormat);
            // Size, pixel format and resolution follow the preview, so later steps see the same
            // geometry.
            newImage.SetResolution(baseImage.HorizontalResolution,
                                   baseImage.VerticalResolution);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                // When detection has run but found no face, a small yellow marker is drawn on the
                // preview.
                if (!info.IsFaceDetected)
                {
                    g.DrawImageUnscaled(baseImage, Point.Empty);
                    g.DrawRectangle(yellowPen, noFaceMark);
                }
                else using (var croppedCopy = baseImage.Clone(new Rectangle(Point.Empty, baseImage.Size), baseImage.PixelFormat))
                {
                    var crop = info.Crop;
                    // The frame grows by the pen width on each side so the line sits outside the
                    // crop; a crop of (100, 50, 200, 300) gives (98, 48, 204, 304).
                    var scaledCropFrame = new Rectangle(crop.X - CropPenWidth, crop.Y - CropPenWidth,
                                                        crop.Width + 2 * CropPenWidth,
                                                        crop.Height + 2 * CropPenWidth);
                    using (Bitmap grayscale = DrawingUtils.ConvertToGrayscale(baseImage))
                    {
                        var points = new[]{
                                          new Point(0, 0),
                                          new Point(baseImage.Width, 0),
                                          new Point(0, baseImage.Height)
                                      };
                        // The three points are the top-left, top-right and bottom-left corners, so
                        // the grayscale copy fills the whole picture.
                        g.DrawImage(grayscale, points);
                    }

                    // Copying the crop from the untouched clone brings its colors back over the
                    // grayscale.
                    g.DrawImage(croppedCopy, crop, crop, GraphicsUnit.Pixel);

                    if (ShowFaceFrame)
                    {
                        g.DrawRectangle(yellowPen, info.Face);
                    }

                    g.DrawRectangle(info.NotFit ? redPen : greenPen, scaledCropFrame);
                }
            }
            // The old preview is disposed only after all drawing from it is done.
            context.Preview.Dispose();
            context.Preview = newImage;
        }

        #endregion
    }
}
