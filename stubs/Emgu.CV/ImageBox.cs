// Stand-in for the Emgu CV image library: a picture box that shows an image of the library.
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    public class ImageBox : PictureBox
    {
        public enum FunctionalModeOption
        {
            /// <summary>Only shows the image: no panning, zooming or menu.</summary>
            Minimum
        }

        private IImage image;

        public FunctionalModeOption FunctionalMode { get; set; }

        /// <summary>The image shown, through its bitmap. The box does not dispose it.</summary>
        public new IImage Image
        {
            get { return image; }
            set
            {
                image = value;
                base.Image = value?.Bitmap;
            }
        }
    }
}
