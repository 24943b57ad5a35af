/*
 * Two-point annotation that draws a straight segment between Start and End and labels it with its
 * length in the converter's units. Dashed and solid pens share one drawing path. That path also
 * refreshes the cached measures text.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Drawing;
    using System.Windows;

    public class LineAnnotation : Annotation
    {
        /// <summary>
        /// Filled only by DrawInternal, so Measures stays null until the annotation has been drawn
        /// at least once.
        /// </summary>
        private string measures;

        public LineAnnotation()
        {
        }

        public LineAnnotation(PointF start, PointF end) : base(start, end)
        {
        }

        protected override string Type => "Line";

        protected override string Measures => this.measures;

        private float Length
        {
            get
            {
                // The diagonal of Bounds in percent coordinates, for example width 3 and height 4
                // give 5. The sign of each side does not change the result.
                return (float) new Vector(this.Bounds.Width, this.Bounds.Height).Length;
            }
        }

        protected override void DrawCreating(Graphics g, Converter c)
        {
            using (Pen pen = this.CreatePen(true))
            {
                this.DrawInternal(g, pen, c);
            }
        }

        protected override void DrawFrozen(Graphics g, Converter c)
        {
            using (Pen pen = this.CreatePen(false))
            {
                this.DrawInternal(g, pen, c);
            }
        }

        protected virtual void DrawInternal(Graphics g, Pen pen, Converter c)
        {
            // Caps are set on the pen handed in, so they must be applied before DrawLine uses it.
            LineCaps.SetCaps(pen);
            g.DrawLine(pen, c.PercentsToPixels(this.Start), c.PercentsToPixels(this.End));

            // The percent length is converted to units before formatting, and the result is kept
            // so Measures matches what was drawn last.
            this.measures = "L=" + c.Format(this.Length.PercentsToUnits(c));
            this.DrawString(g, c, this.measures);
        }
    }
}
