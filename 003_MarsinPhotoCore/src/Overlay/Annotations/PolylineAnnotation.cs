/*
 * Open-path annotation that draws its points as connected straight segments. It labels them with
 * the total length in units, placed at the middle vertex or between the two middle vertices.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Drawing;
    using System.Linq;

    public class PolylineAnnotation : MultiPointAnnotation
    {
        private string measures;

        public PolylineAnnotation() : base()
        {
        }

        public PolylineAnnotation(PointF[] points) : base(points)
        {
        }

        protected override string Type => "Multiline";

        protected override string Measures => this.measures;

        internal float GetLength(Converter c)
        {
            // Sums segment lengths in pixels without closing the path.
            return MathUtils.Length(this.Points.Select(c.PercentsToPixels).ToList());
        }

        internal PointF GetTextLocation(PointF[] points)
        {
            return MathUtils.GetMiddle(points);
        }

        protected override void DrawInternal(Graphics g, Pen pen, Converter c)
        {
            var points = this.Points.Select(c.PercentsToPixels).ToArray();

            // A single point gives no line, and both Measures and the label are left unchanged.
            if (points.Length >= 2)
            {
                LineCaps.SetCaps(pen);
                g.DrawLines(pen, points);

                // Measures is rebuilt on every draw, so it always reflects the last drawn points.
                this.measures = $"L={c.Format(this.GetLength(c).PixelsToUnits(c))}";

                PointF textLocation = this.GetTextLocation(points);

                RectangleF loc = new RectangleF(textLocation, SizeF.Empty);
                Annotation.DrawString(g, this.measures, loc);
            }
        }
    }
}
