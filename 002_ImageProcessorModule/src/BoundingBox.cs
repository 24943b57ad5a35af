/*
 * Finds the main object in a photo as the largest bounding rectangle of its edge contours. The
 * colour overload converts the image to grayscale and passes it to the grayscale overload. It
 * returns an empty rectangle when the result is too close to the whole image's area. The grayscale
 * overload shrinks large images to fit 4000x3000, then blurs, runs Canny edge detection and
 * dilates. It then keeps the largest contour box and scales it back to input coordinates.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
    public static class BoundingBox
    {
        /// <summary>
        /// Area share at or above which the box counts as the whole frame rather than an object.
        /// </summary>
        private const double ObjectAreaThreshold = 0.9;

        public static Rectangle FindObject(Image<Bgr, byte> image)
        {
            using (var grayImage = new Image<Gray, byte>(image.Size)) {
                grayImage.ConvertFrom(image);
                var bb = FindObject(grayImage);
                // The box is accepted only if its Area() divided by the image's Area() is below
                // 0.9.
                return ObjectIsFound(bb, image.Size) ? bb : Rectangle.Empty;
            }
        }

        private static bool ObjectIsFound(Rectangle objectRect, Size imageSize)
        {
            return (double)objectRect.Area() / imageSize.Area() < ObjectAreaThreshold;
        }

        public static Rectangle FindObject(Image<Gray, byte> image)
        {
            var amiralIdealSizeInPixels = new Size(4000, 3000);

            // Only shrinks, never enlarges: for example, an 8000x6000 image gives min(0.5, 0.5) =
            // 0.5 and is resized to 4000x3000, while a 2000x1500 image gives 2.0 and is left as
            // is.
            double ratio = Math.Min((double)amiralIdealSizeInPixels.Width / image.Cols,
                (double)amiralIdealSizeInPixels.Height / image.Rows);

            var downscaled = ratio < 1.0 ? image.Resize(ratio, Inter.Linear) : image;

            var smoothed = downscaled.SmoothBlur(3, 3);
            var cannyed = smoothed.Canny(30, 90);
            var dilated = cannyed.Dilate(1);

            var contours = new VectorOfVectorOfPoint();
            CvInvoke.FindContours(dilated, contours, null, RetrType.List, ChainApproxMethod.ChainApproxSimple);

            Rectangle bounds = new Rectangle();
            int size = contours.Size;

            for (int i = 0; i < size; i++) {
                using (VectorOfPoint contour = contours[i]) {
                    var rect = CvInvoke.BoundingRectangle(contour);
                    // A box must be strictly larger to replace the current one, so the first of
                    // equal boxes wins. With no contours the result stays the zero rectangle.
                    if (rect.Width * rect.Height > bounds.Width * bounds.Height) bounds = rect;
                }
            }

            var result = bounds;
            if (ratio < 1.0) {
                // Maps the box back to full resolution, e.g. X = 100 at ratio 0.5 becomes 200.
                result = new Rectangle(
                    (int)Math.Round(bounds.X / ratio),
                    (int)Math.Round(bounds.Y / ratio),
                    (int)Math.Round(bounds.Width / ratio),
                    (int)Math.Round(bounds.Height / ratio)
                );
            }

            // When no resize happened, downscaled is the caller's image, so it must not be
            // disposed here.
            if (ratio < 1.0) downscaled.Dispose();
            smoothed.Dispose();
            cannyed.Dispose();
            dilated.Dispose();
            contours.Dispose();

            return result;
        }
    }
}
