// Stand-in for the FastBezier library's Spline: length and middle point of the open cardinal
// spline that Graphics.DrawCurve draws through the points with the given tension.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FastBezier
{
    public static class Spline
    {
        // Straight pieces each Bezier segment is measured by.
        private const int Steps = 64;

        public static float CalcLength(float tension, PointF[] points)
        {
            var path = Flatten(tension, points);
            var length = 0.0;
            for (var i = 1; i < path.Count; i++)
            {
                length += Distance(path[i - 1], path[i]);
            }
            return (float) length;
        }

        /// <summary>
        /// The point halfway along the curve's length.
        /// </summary>
        public static PointF GetMiddlePoint(float tension, PointF[] points)
        {
            if (points.Length == 0)
            {
                return PointF.Empty;
            }
            var path = Flatten(tension, points);
            var rest = CalcLength(tension, points) / 2.0;
            for (var i = 1; i < path.Count; i++)
            {
                var step = Distance(path[i - 1], path[i]);
                if (step >= rest && step > 0)
                {
                    var t = rest / step;
                    return new PointF(
                        (float) (path[i - 1].X + (path[i].X - path[i - 1].X) * t),
                        (float) (path[i - 1].Y + (path[i].Y - path[i - 1].Y) * t));
                }
                rest -= step;
            }
            return path[path.Count - 1];
        }

        /// <summary>
        /// Each span between two points is a cubic Bezier whose inner control points lie along
        /// the tangents tension / 3 * (next - previous); at the ends the end point itself stands in
        /// for the missing neighbour.
        /// </summary>
        private static List<PointF> Flatten(float tension, PointF[] points)
        {
            var path = new List<PointF> { points[0] };
            var k = tension / 3f;
            for (var i = 0; i + 1 < points.Length; i++)
            {
                var p0 = points[i];
                var p3 = points[i + 1];
                var before = points[Math.Max(i - 1, 0)];
                var after = points[Math.Min(i + 2, points.Length - 1)];
                var p1 = new PointF(p0.X + k * (p3.X - before.X), p0.Y + k * (p3.Y - before.Y));
                var p2 = new PointF(p3.X - k * (after.X - p0.X), p3.Y - k * (after.Y - p0.Y));
                for (var s = 1; s <= Steps; s++)
                {
                    var t = (float) s / Steps;
                    var u = 1 - t;
                    path.Add(new PointF(
                        u * u * u * p0.X + 3 * u * u * t * p1.X + 3 * u * t * t * p2.X + t * t * t * p3.X,
                        u * u * u * p0.Y + 3 * u * u * t * p1.Y + 3 * u * t * t * p2.Y + t * t * t * p3.Y));
                }
            }
            return path;
        }

        private static double Distance(PointF a, PointF b)
        {
            var dx = b.X - a.X;
            var dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
