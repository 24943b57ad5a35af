/*
 * Closed-polygon annotation that measures perimeter and area and rejects a new edge that crosses
 * an earlier one. Points are converted from percents to pixels, closed back to the first vertex
 * and drawn. The label shows perimeter and area in units at the middle of the closed outline.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public class PolygonAnnotation : MultiPointAnnotation
    {
        private string measures;

        public PolygonAnnotation() : base()
        {
        }

        public PolygonAnnotation(PointF[] points) : base(points)
        {
        }

        protected override string Type => "Polygon";

        protected override string Measures => this.measures;

        private bool IsLastSegmentCrossing()
        {
            // Segments are reversed so the first one is the newest edge. With fewer than two
            // points the list is empty and no crossing is found.
            var segmentsReversed = this.Points.Zip(this.Points.Skip(1), MathUtils.ToSegment).Reverse().ToList();
            var lastSegment = segmentsReversed.FirstOrDefault();
            // The edge just before the newest one always touches it where lastSegment.A equals
            // s.B, so that shared vertex is excluded here.
            return segmentsReversed.Skip(1).ToList().Exists((s) => MathUtils.Segment.AreCrossing(lastSegment, s) && lastSegment.A != s.B);
        }


        public override CreationState Complete(bool force = false)
        {
            // On a crossing the newest vertex is dropped and creation stays open instead of
            // completing.
            if (this.IsLastSegmentCrossing())
            {
                this.RemoveLastPoint();
                return CreationState.Continue;
            }
            return base.Complete(force);
        }

        /// <summary>
        /// [A,B,C] becomes [A,B,C,A], so the perimeter and the drawn outline include the closing
        /// edge; a single point is left as it is.
        /// </summary>
        private List<PointF> GetClosedPolygonPoints()
        {
            var points = this.Points.ToList();
            if (points.Count > 1)
                points.Add(points.First());
            return points;
        }

        internal float GetLength(Converter c)
        {
            return MathUtils.Length(this.GetClosedPolygonPoints().Select(c.PercentsToPixels));
        }

        internal float GetArea(Converter c)
        {
            // The open point list is used because PolygonArea closes the polygon itself.
            return MathUtils.PolygonArea(this.Points.Select(c.PercentsToPixels).ToArray());
        }

        internal PointF GetTextLocation(PointF[] points)
        {
            return MathUtils.GetMiddle(points);
        }

        protected override void DrawInternal(Graphics g, Pen pen, Converter c)
        {
            var points = this.GetClosedPolygonPoints().Select(c.PercentsToPixels).ToArray();

            // The closed list has at least two points only when at least two vertices exist.
            if (points.Length >= 2)
            {
                LineCaps.SetCaps(pen);
                g.DrawLines(pen, points);

                string length = $"P={c.Format(this.GetLength(c).PixelsToUnits(c))}";
                string area = $"S={c.Format(this.GetArea(c).AreaPixelsToUnits(c), 2)}";
                this.measures = $"{length}, {area}";

                // The middle is taken over the closed array, for example [A,B,C,A] puts the text
                // halfway between B and C.
                PointF textLocation = this.GetTextLocation(points);

                RectangleF loc = new RectangleF(textLocation, SizeF.Empty);
                Annotation.DrawString(g, this.measures, loc);
            }
        }
    }
}
