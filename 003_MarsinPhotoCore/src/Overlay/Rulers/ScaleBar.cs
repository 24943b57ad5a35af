/*
 * Draws a scale bar one graduation Scale long in the bottom-right corner, 40 px from the right
 * edge and 30 px above the bottom, with the formatted length centred below it. Type01 fills a
 * solid bar and Type02 draws two end ticks joined by a line. Both draw nothing without a
 * Calibration.
 */
using System;
using System.Drawing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    internal abstract class ScaleBar : OverlayItem
    {
        private static readonly Font font = new Font(SystemFonts.DefaultFont.FontFamily, FontSize, GraphicsUnit.Pixel);
        private const float FontSize = 12f;
        protected const float Height = 10;
        protected const int RightX = 40;
        protected const int BottomY = 30;
        protected const int TextY = 5;
        public Calibration Calibration { get; set; }

        protected ScaleBar(string title) : base(title)
        {
            // Gray is only the default; the editor's LoadScaleBar replaces it with the stored
            // color.
            Color = Color.Gray;
        }
        
        protected void DrawLabel(Graphics graphics, string text, float x, float y)
        {
            using (var brush = new SolidBrush(Color))
                graphics.DrawString(text, font, brush, x, y, StringFormat.GenericTypographic);
        }

        internal class None : ScaleBar
        {
            public None() : base(Resources.NoneOverlay)
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
            }
        }

        internal class Type01 : ScaleBar
        {
            public Type01() : base("Type 01")
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
                if (Calibration == null) return;
                var width = Calibration.GetScalePixels(bounds);
                // For bounds.Right 800 and a width of 100 the bar spans 660 to 760; top is Bottom
                // - 40, and the text starts 15 px below that.
                float left = bounds.Right - RightX - width;
                float top = bounds.Bottom - BottomY - Height;
                using (var brush = new SolidBrush(Color))
                    graphics.FillRectangle(brush, left, top,  width, Height);
                // A null result from Format becomes an empty string, so measuring and drawing the
                // label still work.
                var text = Calibration.Format(Calibration.Graduation.Scale, 1) ?? "";
                var size = graphics.MeasureString(text, font);
                // Centring subtracts the measured text width from the bar width, so a 30 px label
                // under a 100 px bar starts 35 px in.
                DrawLabel(graphics, text, left + (width - size.Width) / 2, top + Height + TextY);
            }
        }

        internal class Type02 : ScaleBar
        {
            public Type02() : base("Type 02")
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
                if (Calibration == null) return;
                var width = Calibration.GetScalePixels(bounds);
                var left = bounds.Right - RightX - width;
                var top = bounds.Bottom - BottomY - Height;
                graphics.DrawLine(Pen, left, top, left, top + Height);
                graphics.DrawLine(Pen, left + width, top, left + width, top + Height);
                // The joining line sits 5 px down, halfway along the 10 px end ticks.
                graphics.DrawLine(Pen, left, top + 5, left + width, top + 5);
                var text = Calibration.Format(Calibration.Graduation.Scale, 1) ?? "";
                var size = graphics.MeasureString(text, font);
                DrawLabel(graphics, text, left + (width - size.Width) / 2, top + Height + TextY);
            }
        }
    }


}
