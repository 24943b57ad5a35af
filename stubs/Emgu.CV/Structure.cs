// Stand-in for the Emgu CV image library: the colour types an image is made of. Each has one byte
// channel per component; Bgr keeps blue, green, red, and Hls keeps hue (0..180), lightness and
// saturation (0..255), as OpenCV stores them in 8-bit images.
using System;
using System.Drawing;

namespace Emgu.CV
{
    public interface IColor
    {
        /// <summary>Number of channels.</summary>
        int Dimension { get; }
    }

    internal static class ColorValues
    {
        /// <summary>The colour's channel values in image channel order.</summary>
        internal static double[] Of(IColor color)
        {
            if (color is Structure.Bgr bgr) return new[] { bgr.blue, bgr.green, bgr.red };
            if (color is Structure.Gray gray) return new[] { gray.intensity };
            throw new NotSupportedException("No channel values for " + color.GetType().Name);
        }
    }
}

namespace Emgu.CV.Structure
{
    public struct Bgr : IColor
    {
        internal readonly double blue, green, red;

        public Bgr(Color color)
        {
            blue = color.B;
            green = color.G;
            red = color.R;
        }

        public int Dimension => 3;
    }

    public struct Gray : IColor
    {
        internal readonly double intensity;

        public Gray(double intensity)
        {
            this.intensity = intensity;
        }

        public int Dimension => 1;
    }

    public struct Hls : IColor
    {
        public int Dimension => 3;
    }
}
