/*
 * Draws calibrated rulers along the top and left edges of the bounds. Each Ruler style owns a
 * Scale (Scale1 or Scale2) and copies its own color and Calibration into it just before drawing.
 * The scale paints ticks and labels, and then a grid spaced from the same calibration is
 * optionally drawn. Both scales turn the calibration's Division, Intermediate and Scale into a
 * tick step in pixels and into two moduli that decide which ticks are medium and which are long
 * and labeled. Nothing is drawn while Calibration is null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    internal abstract class Ruler : OverlayItem
    {
        protected Ruler(string title) : base(title)
        {
            // Yellow and ShowGrid = true are only defaults; the editor's Load replaces both from
            // the stored settings.
            Color = Color.Yellow;
        }

        public Calibration Calibration { get; set; }

        public bool ShowGrid { get; set; } = true;

        internal class None : Ruler
        {
            public None() : base(Resources.NoneOverlay)
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
            }
        }


        internal class Type01 : Ruler
        {
            private readonly Scale1 scale = new Scale1();

            public Type01() : base("Type 01")
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
                if (Calibration == null) return;
                // The scale's color lives on a static pen shared by all scales, so it has to be
                // set right before every draw.
                scale.Color = Color.SetAlpha(0.5);
                scale.TextColor = Color.SetAlpha(1);
                scale.Calibration = Calibration;
                scale.Draw(graphics, bounds);
                // Type01 spaces grid lines one Division apart, matching its minor ticks, with
                // stronger accent lines; Type02 below spaces them one Scale apart.
                if (ShowGrid)
                    new Grid(Calibration.Measure.CalcUnitPixels(bounds.Size)*Calibration.Graduation.Division, Scale1.RulerWidth)
                    {
                        Color = Color,
                        Alpha = 0.3,
                        AccentAlpha = 0.8
                    }.Draw(graphics, bounds);
            }
        }

        internal class Type02 : Ruler
        {
            private readonly Scale2 scale = new Scale2();

            public Type02() : base("Type 02")
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
                if (Calibration == null) return;
                scale.Color = Color.SetAlpha(0.5);
                scale.TextColor = Color.SetAlpha(1);
                // Keeps the item's alpha but uses yellow's RGB, then passes the result through
                // SetAlpha(0.7) for the band behind the ticks.
                scale.RulerBackColor = Color.FromArgb(Color.A, System.Drawing.Color.Yellow).SetAlpha(0.7);
                scale.Calibration = Calibration;
                scale.Draw(graphics, bounds);
                if (ShowGrid)
                    new Grid(Calibration.Measure.CalcUnitPixels(bounds.Size) * Calibration.Graduation.Scale, Scale2.RulerWidth)
                    {
                        Color = Color,
                        Alpha = 0.3,
                        AccentAlpha = 0.3
                    }.Draw(graphics, bounds);
            }
        }
    }

    public class Scale1 : Scale
    {
        /// <summary>
        /// Width in pixels of both ruler bands, and also the size of the top-left corner square
        /// that is excluded from tick drawing.
        /// </summary>
        public const int RulerWidth = 45;
        private const int MarkLength = 15;
        private const int LabeledMarkLength = 45;
        private const int SecondaryLabeledMarkLength = 30;
        private const int LabelXPos = 5;
        private const int LabelYPos = 5;

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            if (Calibration == null) return;
            // step is the number of pixels per minor tick, and the two moduli count minor ticks
            // per medium and per labeled tick. With Division 0.5, Intermediate 2.5 and Scale 5 the
            // moduli are 5 and 10, so every 5th tick is 30 px long and every 10th is 45 px long
            // and labeled.
            var step = Calibration.GetUnitPixels(bounds)*Calibration.Graduation.Division;
            var secondaryLabeled = (int)Math.Round(Calibration.Graduation.Intermediate/Calibration.Graduation.Division);
            var labeled = (int)Math.Round(Calibration.Graduation.Scale/Calibration.Graduation.Division);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Clips to the bounds minus the corner square where the two rulers would cross;
            // ResetClip at the end also removes any clip the caller had set.
            graphics.SetClip(bounds);
            graphics.SetClip(new Rectangle(bounds.Location, new Size(RulerWidth, RulerWidth)), CombineMode.Exclude);
            int index = 0;
            // Ticks start at the edge and repeat while still inside the bounds, so width 400 with
            // step 8 gives 50 ticks; index 0 is never medium or labeled, so the origin gets a
            // short unlabeled mark.
            for (float xPos = bounds.Left; xPos < bounds.Right; index++, xPos += step)
            {
                var secondary = index > 0 && index % secondaryLabeled == 0;
                var isLabeled = index > 0 && index % labeled == 0;
                int length = isLabeled ? LabeledMarkLength : secondary ? SecondaryLabeledMarkLength : MarkLength;
                // Ticks hang upward from the baseline at Top + RulerWidth, so longer ticks reach
                // closer to the top edge.
                graphics.DrawLine(Pen, xPos, bounds.Top + RulerWidth, xPos, bounds.Top + RulerWidth - length);
                if (isLabeled)
                {
                    var label = Calibration.GetDivisionUnits(index);
                    DrawLabel(graphics, label, LabelXPos + xPos, bounds.Top + LabelYPos);
                }
            }
            graphics.DrawLine(Pen, bounds.Left, bounds.Top + RulerWidth, bounds.Right, bounds.Top + RulerWidth);

            index = 0;
            for (float yPos = bounds.Top; yPos < bounds.Bottom; index++, yPos += step)
            {
                var secondary = index > 0 && index % secondaryLabeled == 0;
                var isLabeled = index > 0 && index % labeled == 0;
                int length = isLabeled ? LabeledMarkLength : secondary ? SecondaryLabeledMarkLength : MarkLength;
                graphics.DrawLine(Pen, bounds.Left + RulerWidth, yPos, bounds.Left + RulerWidth - length, yPos);
                if (isLabeled)
                {
                    // Moves the origin to the tick's outer end and rotates it by -90 degrees so
                    // the label reads bottom to top along the left band. ResetTransform then
                    // clears the whole transform, including any transform the caller set before
                    // Draw.
                    graphics.TranslateTransform(bounds.Left + RulerWidth - length, yPos);
                    graphics.RotateTransform(-90);
                    var label = Calibration.GetDivisionUnits(index);
                    DrawLabel(graphics, label, LabelXPos, LabelYPos);
                    graphics.ResetTransform();
                }
            }
            graphics.DrawLine(Pen, bounds.Left + RulerWidth, bounds.Top, bounds.Left + RulerWidth, bounds.Bottom);
            graphics.ResetClip();
        }

    }

    public abstract class Scale
    {
        public static readonly System.Drawing.Color DefaultColor = System.Drawing.Color.Yellow;
        /// <summary>
        /// Static, so every Scale instance shares this one pen and the Color setter changes it for
        /// all of them.
        /// </summary>
        protected static readonly Pen Pen = new Pen(Brushes.Yellow, PenWidth);
        private const float PenWidth = 1f;
        private static readonly Font font = new Font(SystemFonts.DefaultFont.FontFamily, FontSize, GraphicsUnit.Pixel);
        public const float FontSize = 12f;

        public System.Drawing.Color Color
        {
            get { return Pen.Color; }
            set { Pen.Color = value; }
        }

        public System.Drawing.Color TextColor { get; set; }

        public Calibration Calibration { get; set; }

        /// <summary>
        /// Labels use TextColor, which is separate from the tick color; GenericTypographic leaves
        /// out the extra padding GDI+ adds around text.
        /// </summary>
        protected void DrawLabel(Graphics graphics, string text, float x, float y)
        {
            using(var brush = new SolidBrush(TextColor))
            graphics.DrawString(text, font, brush, x, y,StringFormat.GenericTypographic);
        }
    }

    public class Scale2 : Scale
    {
        public const int RulerWidth = 45;
        private const int MarkLength = 7;
        private const int LabeledMarkLength = 15;
        private const int SecondaryLabeledMarkLength = 10;
        private const int LabelXPos = 0;
        private const int LabelYPos = 5;

        public System.Drawing.Color RulerBackColor { get; set; }

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            if (Calibration == null) return;
            var step = Calibration.GetUnitPixels(bounds)*Calibration.Graduation.Division;
            var secondaryLabeled = (int)Math.Round(Calibration.Graduation.Intermediate/Calibration.Graduation.Division);
            var labeled = (int)Math.Round(Calibration.Graduation.Scale/Calibration.Graduation.Division);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // The background bands are filled before the clip is set, so unlike the ticks they
            // also cover the corner square.
            using(var brush = new SolidBrush(RulerBackColor))
            {
                graphics.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, RulerWidth);
                graphics.FillRectangle(brush, bounds.Left, bounds.Top, RulerWidth, bounds.Height);
            }

            graphics.SetClip(bounds);
            graphics.SetClip(new Rectangle(bounds.Location, new Size(RulerWidth, RulerWidth)), CombineMode.Exclude);
            int index = 0;
            for (float xPos = bounds.Left; xPos < bounds.Right; index++, xPos += step)
            {
                var secondary = index > 0 && index % secondaryLabeled == 0;
                var isLabeled = index > 0 && index % labeled == 0;
                int length = isLabeled ? LabeledMarkLength : secondary ? SecondaryLabeledMarkLength : MarkLength;
                graphics.DrawLine(Pen, xPos, bounds.Top + RulerWidth, xPos, bounds.Top + RulerWidth - length);
                if (isLabeled)
                {
                    var label = Calibration.GetDivisionUnits(index);
                    DrawLabel(graphics, label, LabelXPos + xPos, bounds.Top + LabelYPos);
                }
            }
            graphics.DrawLine(Pen, bounds.Left, bounds.Top + RulerWidth, bounds.Right, bounds.Top + RulerWidth);

            index = 0;
            for (float yPos = bounds.Top; yPos < bounds.Bottom; index++, yPos += step)
            {
                var secondary = index > 0 && index % secondaryLabeled == 0;
                var isLabeled = index > 0 && index % labeled == 0;
                int length = isLabeled ? LabeledMarkLength : secondary ? SecondaryLabeledMarkLength : MarkLength;
                graphics.DrawLine(Pen, bounds.Left + RulerWidth, yPos, bounds.Left + RulerWidth - length, yPos);
                if (isLabeled)
                {
                    var label = Calibration.GetDivisionUnits(index);
                    // Vertical labels stay unrotated; each is placed 5 px from the left edge and
                    // one font height above its tick.
                    DrawLabel(graphics, label, bounds.Left + LabelYPos, yPos - FontSize - LabelXPos);
                }
            }
            graphics.DrawLine(Pen, bounds.Left + RulerWidth, bounds.Top, bounds.Left + RulerWidth, bounds.Bottom);
            graphics.ResetClip();
        }
    }
}
