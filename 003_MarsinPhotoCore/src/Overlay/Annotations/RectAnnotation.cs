/*
 * Rectangle annotation drawn from its Bounds that reports perimeter and area in the converter's
 * units. The dashed and solid pens share one drawing path. That path converts Bounds from percents
 * to pixels and then to units, draws the rectangle and labels it.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Drawing;
    using System.Windows;

    public class RectAnnotation : Annotation
    {
        private string measures;

        public RectAnnotation() : base()
        {
        }

        public RectAnnotation(PointF start, PointF end) : base(start, end)
        {
        }

        protected override string Type => "Rect";

        protected override string Measures => this.measures;

        internal float GetPerimeter(Converter c)
        {
            // Bounds go from percents to pixels and then to units; a 3 by 4 unit size gives a
            // perimeter of 14.
            var size = this.Bounds.PercentsToPixels(c).PixelsToUnits(c);
            return (size.Width + size.Height) * 2;
        }

        internal float GetArea(Converter c)
        {
            var size = this.Bounds.PercentsToPixels(c).PixelsToUnits(c);
            // The same conversion as the perimeter, so a 3 by 4 unit size gives an area of 12.
            return (size.Width * size.Height);
        }

        protected override void DrawCreating(Graphics g, Converter c)
        {
            using (Pen pen = this.CreatePen(true))
            {
                this.DrawInternal(g, c, pen);
            }
        }

        protected override void DrawFrozen(Graphics g, Converter c)
        {
            using (Pen pen = this.CreatePen(false))
            {
                this.DrawInternal(g, c, pen);
            }
        }

        private void DrawInternal(Graphics g, Converter c, Pen pen)
        {
            var bounds = this.Bounds.PercentsToPixels(c);
            g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);

            string length = $"P={c.Format(this.GetPerimeter(c))}";
            string area = $"S={c.Format(this.GetArea(c), 2)}";
            // Measures lists the perimeter first, while DrawStrings receives the area first.
            this.measures = $"{length}, {area}";
            this.DrawStrings(g, c, area, length);
        }
    }
}
