/*
 * Process-wide GDI+ settings for annotation rendering: smoothing, text hint and pen width. They
 * are applied to a Graphics through Apply or to a pen through Enhance.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;

    internal static class RenderingParams
    {
        public static SmoothingMode SmoothingMode { get; set; } = SmoothingMode.AntiAlias;
        public static TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;
        public static float PenWidth { get; set; } = 2;

        public static Pen Enhance(this Pen pen)
        {
            // Changes the pen it is given and returns that same pen so the call can be chained.
            pen.Width = PenWidth;
            return pen;
        }

        public static void Apply(Graphics g)
        {
            g.SmoothingMode = SmoothingMode;
            g.TextRenderingHint = TextRenderingHint;
        }
    }
}
