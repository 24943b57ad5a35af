/*
 * Geometry helpers on PointF for the annotations: distances, path length, middle point, polygon
 * area and segment crossing. Vectors use System.Windows.Vector, so all math runs in double and is
 * cast back to float. Segment wraps two points and decides crossing with a bounding-box test plus
 * orientation signs.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows;

    public static class MathUtils
    {
        /// <summary>
        /// The vector points from p1 to p2, so p1 is subtracted from p2.
        /// </summary>
        public static Vector ToVector(PointF p1, PointF p2)
        {
            return new Vector(p2.X - p1.X, p2.Y - p1.Y);
        }

        public static float Distance(PointF p1, PointF p2)
        {
            Vector vector = ToVector(p1, p2);
            return (float) Math.Abs(vector.Length);
        }

        public static float Length(IEnumerable<PointF> points)
        {
            // Sums the distances between each point and the next, for example (0,0),(3,4),(3,10)
            // gives 5+6=11. Fewer than two points give 0. The sequence is enumerated twice, so it
            // must yield the same points each time.
            return points.Zip(points.Skip(1), Distance).Sum();
        }

        public static PointF GetMiddle(PointF[] points)
        {
            // With an odd count the centre element is returned, for example index 2 of 5 points.
            // With an even count the result is halfway between the two centre points, for example
            // points[1] and points[2] of 4. An empty array indexes -1 and throws.
            if (points.Length % 2 == 1) {
                return points[points.Length / 2];
            }
            else {
                PointF before = points[points.Length / 2 - 1];
                PointF after = points[points.Length / 2];
                Vector diff = ToVector(before, after) * 0.5;
                return new PointF((float) (before.X + diff.X), (float) (before.Y + diff.Y));
            }
        }

        // https://en.wikipedia.org/wiki/Shoelace_formula
        public static float PolygonArea(PointF[] points)
        {
            // The index j wraps to 0, so callers pass an open list and the closing edge is added
            // here. For the square (0,0),(2,0),(2,2),(0,2) the terms are 0, 4, 4 and 0, so the sum
            // is 8 and the area is 4.
            float area = 0;
            for (int i = 0; i < points.Length; i++)
            {
                int j = (i + 1) % points.Length;
                area += points[i].X * points[j].Y;
                area -= points[j].X * points[i].Y;
            }
            // Abs makes the result the same for clockwise and counter-clockwise point orders.
            return Math.Abs(area) / 2.0f;
        }

        public static Segment ToSegment(PointF p1, PointF p2)
        {
            return new Segment(p1, p2);
        }

        /// <summary>
        /// Immutable pair of endpoints used by PolygonAnnotation to test whether a new edge crosses
        /// earlier ones.
        /// </summary>
        public struct Segment
        {
            public PointF A { get; }
            public PointF B { get; }

            public Segment(PointF a, PointF b)
            {
                this.A = a;
                this.B = b;
            }

            public override string ToString()
            {
                return $"{nameof(this.A)}: {this.A}, {nameof(this.B)}: {this.B}";
            }

            public static bool AreCrossing(Segment s1, Segment s2)
            {
                return Intersect(s1.A, s1.B, s2.A, s2.B);
            }

            /*
            signed area of the triangle (a,b,c) multiplied by 2. this is our oriented area,
            positive when the triangle has is counter-clockwise and negative when the triangle is clockwise.
            */
            private static float OrientedArea(PointF a, PointF b, PointF c)
            {
                return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            }
            
            /// <summary>
            /// Tests whether two 1-D intervals overlap after ordering their ends. Touching counts
            /// as overlap, for example [1,3] and [3,5] give max 3 &lt;= min 3.
            /// </summary>
            private static bool Intersect1(float a, float b, float c, float d) {
                (float, float) orderedAB, orderedCD;

                if (a > b)
                {
                    orderedAB = (b, a);
                }
                else
                {
                    orderedAB = (a, b);
                }

                if (c > d)
                {
                    orderedCD = (d, c);
                }
                else
                {
                    orderedCD = (c, d);
                }

                return Math.Max(orderedAB.Item1, orderedCD.Item1) <= Math.Min(orderedAB.Item2, orderedCD.Item2);
            }

            //segments [a, b] and [c, d], the input of this function) intersect if and only if a and b are separated by the segment CD and c and d are separated by the segment AB.
            private static bool Intersect(PointF a, PointF b, PointF c, PointF d)
            {
                // The interval checks handle collinear segments, where both area products are zero
                // and would otherwise pass. Using <= lets segments that merely touch at an
                // endpoint count as crossing.
                return Intersect1(a.X, b.X, c.X, d.X) && Intersect1(a.Y, b.Y, c.Y, d.Y) 
                    && OrientedArea(a, b, c) * OrientedArea(a, b, d) <= 0
                    && OrientedArea(c, d, a) * OrientedArea(c, d, b) <= 0;
            }
        }
    }
}
