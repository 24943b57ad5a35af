/*
 * Object-finding algorithm: it wraps the bitmap in an Emgu CV BGR image, asks
 * BoundingBox.FindObject for the object's rectangle and disposes the wrapper; title, object name
 * and test image come from resources.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using Mars.Common.Processing;
using System.Drawing;

namespace ImageProcessorModule
{
    public class ObjectImageProcessing : IImageProcessingAlgorithm
    {
        public string Title => Properties.Resources.ObjectImageProcessing_Title;

        public string ObjectName => Properties.Resources.ObjectName_Object;

        public Bitmap TestImage => Properties.Resources.ObjectFindTestImage;

        public Rectangle GetObjectRectangle(Bitmap image)
        {
            using (var emgucvImage = new Image<Bgr, byte>(image))
            {
                return BoundingBox.FindObject(emgucvImage);
            }
        }
    }
}
