/*
 * Plugs face detection into the image-processing algorithm interface. Titles and the test image
 * come from resources, and each rectangle request creates and disposes its own native face finder.
 */
using System.Drawing;

namespace ImageProcessorModule
{
    public class IDImageProcessing : IImageProcessingAlgorithm
    {
        public string Title => Properties.Resources.IDImageProcessing_Title;
        public string ObjectName => Properties.Resources.ObjectName_Face;
        public Bitmap TestImage => Properties.Resources.IDTestImage;
                 
        public Rectangle GetObjectRectangle(Bitmap image)
        {
            using (var finder = new IDObjectFinder())
                return finder.GetObjectRectangle(image);
        }
    }
}
