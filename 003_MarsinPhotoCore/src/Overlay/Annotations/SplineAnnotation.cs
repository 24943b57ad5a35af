/*
 * Spline annotation that draws its points as a cardinal curve. It measures the curve's length in
 * units and places the label at the curve's middle point.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Drawing;
    using System.Linq;
    using FastBezier;

    public class SplineAnnotation : MultiPointAnnotation
    {
        private string measures;
        /// <summary>
        /// GDI+ DrawCurve without a tension argument uses 0.5, so length and middle are computed on
        /// the same curve that is drawn.
        /// </summary>
        private const float Tension = 0.5f;

        public SplineAnnotation() : base()
        {
        }

        public SplineAnnotation(PointF[] points) : base(points)
        {
        }

        protected override string Type => "Spline";

        protected override string Measures => this.measures;

        internal float GetLength(Converter c)
        {
            var points = this.Points.Select(c.PercentsToPixels).ToArray();
            // Fewer than two points give length 0 instead of calling the spline routine.
            return points.Length >= 2 ? Spline.CalcLength(Tension, points) : 0;
        }

        internal PointF GetTextLocation(PointF[] points)
        {
            // Not guarded for short arrays; DrawInternal calls it only with two or more points.
            return Spline.GetMiddlePoint(Tension, points);
        }

        protected override void DrawInternal(Graphics g, Pen pen, Converter c)
        {
            var points = this.Points.Select(c.PercentsToPixels).ToArray();

            if (points.Length >= 2)
            {
                LineCaps.SetCaps(pen);
                g.DrawCurve(pen, points);

                this.measures = $"L={c.Format(this.GetLength(c).PixelsToUnits(c))}";

                PointF textLocation = this.GetTextLocation(points);

                RectangleF loc = new RectangleF(textLocation, SizeF.Empty);
                Annotation.DrawString(g, this.measures, loc);
            }
        }
    }
}
