// Stand-in for the Emgu CV image library: a matrix of values (used as a lookup table) and a
// convolution kernel with its anchor point.
using System.Drawing;
using Emgu.Util;

namespace Emgu.CV
{
    public class Matrix<T> : DisposableObject where T : struct
    {
        internal readonly T[] Values;

        /// <summary>A one-column matrix holding the given values.</summary>
        public Matrix(T[] data)
        {
            Values = data;
        }
    }

    public class ConvolutionKernelF : DisposableObject
    {
        internal readonly float[,] Values;

        /// <summary>Kernel rows and columns as [row, column]; center is the anchor (x, y).</summary>
        public ConvolutionKernelF(float[,] kernel, Point center)
        {
            Values = kernel;
            Center = center;
        }

        public Point Center { get; }
    }
}
