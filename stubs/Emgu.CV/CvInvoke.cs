// Stand-in for the Emgu CV image library: the OpenCV functions the program calls, in plain managed
// code.
using System;
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        /// <summary>dst = lut[src] for every channel value; lut has 256 entries. dst may be src.</summary>
        public static void LUT<TColor>(Image<TColor, byte> src, Matrix<byte> lut, Image<TColor, byte> dst)
            where TColor : struct, IColor
        {
            if (lut.Values.Length != 256) throw new ArgumentException("The table needs 256 entries.", nameof(lut));
            src.Lookup(dst, lut.Values);
        }

        /// <summary>Correlates src with the kernel, anchored at anchor, into dst (dst may be src).</summary>
        public static void Filter2D<TColor>(Image<TColor, byte> src, Image<TColor, byte> dst, ConvolutionKernelF kernel, Point anchor)
            where TColor : struct, IColor
        {
            src.Filter(dst, kernel.Values, anchor);
        }

        // Neighbour offsets, clockwise on screen (y grows downwards) starting east.
        private static readonly int[] StepX = { 1, 1, 0, -1, -1, -1, 0, 1 };
        private static readonly int[] StepY = { 0, 1, 1, 1, 0, -1, -1, -1 };

        /// <summary>
        /// Finds the outer border of every 8-connected group of non-zero pixels and puts one
        /// contour per group in contours (replacing what it held). With ChainApproxSimple, straight
        /// horizontal, vertical and diagonal runs keep only their end points. No hierarchy is
        /// made, so hierarchy must be null.
        /// </summary>
        public static void FindContours(Image<Gray, byte> image, VectorOfVectorOfPoint contours, object hierarchy,
            RetrType mode, ChainApproxMethod method)
        {
            if (hierarchy != null) throw new NotSupportedException("Contour hierarchy is not made.");
            int w = image.Width, h = image.Height;
            var pixels = image.ReadPixels();
            var roi = image.ROI;
            var set = new bool[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    set[y * w + x] = pixels[roi.Y + y, roi.X + x, 0] != 0;

            contours.Items.Clear();
            var seen = new bool[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    if (!set[y * w + x] || seen[y * w + x]) continue;
                    // The first pixel met of a new group: nothing of the group lies to its west or
                    // on the rows above, so its west neighbour is outside the group.
                    var border = TraceBorder(set, w, h, new Point(x, y));
                    contours.Items.Add(Simplify(border));
                    MarkGroup(set, seen, w, h, x, y);
                }
        }

        /// <summary>Moore-neighbour tracing of the border around start, whose west neighbour is empty.</summary>
        private static List<Point> TraceBorder(bool[] set, int w, int h, Point start)
        {
            var border = new List<Point>();
            var p = start;
            int back = 4;
            if (!NextOnBorder(set, w, h, p, back, out var q, out var qBack))
            {
                border.Add(start);
                return border;
            }
            var second = q;
            do
            {
                border.Add(p);
                p = q;
                back = qBack;
                NextOnBorder(set, w, h, p, back, out q, out qBack);
            }
            while (p != start || q != second);
            return border;
        }

        /// <summary>
        /// Turns clockwise around p from the empty neighbour in direction back to the first set
        /// neighbour q; qBack is the direction from q to the empty pixel checked just before it.
        /// </summary>
        private static bool NextOnBorder(bool[] set, int w, int h, Point p, int back, out Point q, out int qBack)
        {
            for (int k = 1; k < 8; k++)
            {
                int d = (back + k) % 8;
                int x = p.X + StepX[d], y = p.Y + StepY[d];
                if (x < 0 || y < 0 || x >= w || y >= h || !set[y * w + x]) continue;
                q = new Point(x, y);
                int prev = (d + 7) % 8;
                qBack = Direction(p.X + StepX[prev] - x, p.Y + StepY[prev] - y);
                return true;
            }
            q = p;
            qBack = back;
            return false;
        }

        private static int Direction(int dx, int dy)
        {
            for (int d = 0; d < 8; d++)
                if (StepX[d] == dx && StepY[d] == dy) return d;
            throw new ArgumentException("Not a neighbour offset.");
        }

        /// <summary>Keeps only the points where the border changes direction.</summary>
        private static Point[] Simplify(List<Point> border)
        {
            int n = border.Count;
            if (n <= 2) return border.ToArray();
            var res = new List<Point>();
            for (int i = 0; i < n; i++)
            {
                Point prev = border[(i + n - 1) % n], cur = border[i], next = border[(i + 1) % n];
                if (cur.X - prev.X != next.X - cur.X || cur.Y - prev.Y != next.Y - cur.Y) res.Add(cur);
            }
            return res.Count > 0 ? res.ToArray() : border.ToArray();
        }

        private static void MarkGroup(bool[] set, bool[] seen, int w, int h, int x0, int y0)
        {
            var stack = new Stack<int>();
            seen[y0 * w + x0] = true;
            stack.Push(y0 * w + x0);
            while (stack.Count > 0)
            {
                int i = stack.Pop(), x = i % w, y = i / w;
                for (int d = 0; d < 8; d++)
                {
                    int nx = x + StepX[d], ny = y + StepY[d];
                    if (nx < 0 || ny < 0 || nx >= w || ny >= h) continue;
                    int j = ny * w + nx;
                    if (!set[j] || seen[j]) continue;
                    seen[j] = true;
                    stack.Push(j);
                }
            }
        }

        /// <summary>Smallest upright rectangle holding all the points (edges inclusive).</summary>
        public static Rectangle BoundingRectangle(VectorOfPoint points)
        {
            var pts = points.Points;
            if (pts.Length == 0) return Rectangle.Empty;
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            foreach (var p in pts)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
            return new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
        }
    }
}
