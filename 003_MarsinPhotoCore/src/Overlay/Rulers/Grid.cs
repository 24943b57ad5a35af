using System.Drawing;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    /// <summary>
    /// The grid a ruler lays over the picture: square cells of CellSize pixels counted from the
    /// bounds' top left corner, so the lines continue the ruler's ticks. Lines are drawn only past
    /// the ruler bands (Offset pixels from the top and left edges). Every tenth line, one labelled
    /// step of a decimal graduation, is drawn with AccentAlpha, the others with Alpha.
    /// </summary>
    internal class Grid
    {
        private const int AccentEvery = 10;
        /// <summary>Cells smaller than this keep only their accented lines.</summary>
        private const float MinCellSize = 3f;

        public Grid(float cellSize, int offset)
        {
            CellSize = cellSize;
            Offset = offset;
        }

        public float CellSize { get; }
        public int Offset { get; }
        public Color Color { get; set; } = Color.Yellow;
        /// <summary>Factor applied to Color's alpha for the ordinary lines.</summary>
        public double Alpha { get; set; } = 1;
        /// <summary>Factor applied to Color's alpha for every tenth line.</summary>
        public double AccentAlpha { get; set; } = 1;

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            // A zero, negative or endless cell (no calibration to speak of) draws nothing.
            if (!(CellSize > 0) || float.IsInfinity(CellSize))
                return;
            bool minorLines = CellSize >= MinCellSize;
            if (!minorLines && CellSize * AccentEvery < MinCellSize)
                return;

            using (var pen = new Pen(Color.SetAlpha(Alpha)))
            using (var accentPen = new Pen(Color.SetAlpha(AccentAlpha)))
            {
                float left = bounds.Left + Offset;
                float top = bounds.Top + Offset;
                for (int i = 1; bounds.Left + i * CellSize < bounds.Right; i++)
                {
                    float x = bounds.Left + i * CellSize;
                    bool accent = i % AccentEvery == 0;
                    if (x > left && (accent || minorLines))
                        graphics.DrawLine(accent ? accentPen : pen, x, top, x, bounds.Bottom - 1);
                }
                for (int i = 1; bounds.Top + i * CellSize < bounds.Bottom; i++)
                {
                    float y = bounds.Top + i * CellSize;
                    bool accent = i % AccentEvery == 0;
                    if (y > top && (accent || minorLines))
                        graphics.DrawLine(accent ? accentPen : pen, left, y, bounds.Right - 1, y);
                }
            }
        }
    }
}
