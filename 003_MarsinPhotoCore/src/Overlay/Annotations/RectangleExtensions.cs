/*
 * Extension methods for rectangles: one orders the edges, one finds the centre, and one clamps a
 * point to a rectangle along the ray from another point.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Drawing;
    using System.Linq;
    using System.Windows;

    public static class RectangleExtensions
    {
        public static RectangleF Normalize(this RectangleF rect)
        {
            // A rectangle with X 10 and Width -4 has Left 10 and Right 6, so it becomes Left 6 and
            // Right 10.
            var left = System.Math.Min(rect.Left, rect.Right);
            var right = System.Math.Max(rect.Left, rect.Right);
            var top = System.Math.Min(rect.Top, rect.Bottom);
            var bottom = System.Math.Max(rect.Top, rect.Bottom);
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        public static PointF Middle(this RectangleF rect)
        {
            var x = (rect.Left + rect.Right) / 2;
            var y = (rect.Top + rect.Bottom) / 2;
            return new PointF(x, y);
        }

        public static PointF LimitVector(this Rectangle rect, PointF p1, System.Drawing.Point p2)
        {
            // Returns p2 unchanged when it lies inside the rectangle.
            if (rect.Contains(p2))
                return p2;

            var vector = new Vector(p2.X - p1.X, p2.Y - p1.Y);

            // AngleBetween gives degrees, so the value is converted to radians for Cos and Sin.
            var alfa = Vector.AngleBetween(new Vector(1, 0), vector) * System.Math.PI / 180;

            var cos = System.Math.Cos(alfa);
            var sin = System.Math.Sin(alfa);

            var rx = p1.X - rect.X;
            var ry = p1.Y - rect.Y;
            // These are distances along the ray from p1 to each edge line; a negative value means
            // the edge lies behind p1.
            var toRight = (rect.Width - rx) / cos;
            var toBottom = (rect.Height - ry) / sin;

            var toLeft = (-rx) / cos;
            var toTop = (-ry) / sin;

            // A ray parallel to an edge gives an infinite or NaN distance, which either loses in
            // Min or is filtered out. For example, rect 0,0,100,100 with p1 (50,50) and p2
            // (150,50) leaves {50, infinity} and returns (100,50).
            var usable = new[] { toRight, toBottom, toLeft, toTop }
                .Where(n => n > 0)
                .ToArray();

            if (!usable.Any())
                return p2;

            var dist = usable.Min();
            var x = p1.X + dist * cos;
            var y = p1.Y + dist * sin;
            return new PointF((float)x, (float)y);
        }
    }
}
