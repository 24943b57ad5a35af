// Stand-in for the Emgu CV image library: point lists as FindContours fills them.
using System.Collections.Generic;
using System.Drawing;
using Emgu.Util;

namespace Emgu.CV.Util
{
    public class VectorOfPoint : DisposableObject
    {
        internal readonly Point[] Points;

        internal VectorOfPoint(Point[] points)
        {
            Points = points;
        }
    }

    public class VectorOfVectorOfPoint : DisposableObject
    {
        internal readonly List<Point[]> Items = new List<Point[]>();

        public int Size => Items.Count;

        /// <summary>A new vector holding the points of item index; the caller disposes it.</summary>
        public VectorOfPoint this[int index] => new VectorOfPoint(Items[index]);
    }
}
