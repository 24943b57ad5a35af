/*
 * Supplies the grid overlays. A shared array of grid styles is indexed by the stored grid type in
 * Load and written back by Edit, in the same way as the crosshair list. Each Grid draws evenly
 * spaced lines, and the counts passed to it are line counts, so n lines split the area into n + 1
 * bands.
 */
using System;
using System.Drawing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.Grid
{
    internal static class Utils
    {
        /// <summary>
        /// Horizontal_8 passes 7 horizontal lines, which make 8 bands; 2 and 2 give a 3 x 3 cell
        /// grid.
        /// </summary>
        private static readonly OverlayItem[] Grids =
        {
            new OverlayItem.None(),
            new Grid(Mars.inPhoto.Core.Properties.Resources.OverlayItem_Horizontal_8, 0, 7),
            new Grid(Mars.inPhoto.Core.Properties.Resources.OverlayItem_Vertical_8, 7, 0),
            new Grid(Mars.inPhoto.Core.Properties.Resources.OverlayItem_Grid_3_x_3, 2, 2),
            new Grid(Mars.inPhoto.Core.Properties.Resources.OverlayItem_Grid_6_x_6, 5, 5),
            new Grid(Mars.inPhoto.Core.Properties.Resources.OverlayItem_Grid_9_x_9, 8, 8),
        };

        public static OverlayItem Load()
        {
            var current = Grids[Settings.Default.OverlayGridType];
            current.Color = Settings.Default.OverlayGridColor;
            return current;
        }

        public static Mars.Common.Tools.Maybe<OverlayItem> Edit(OverlayItem current)
        {
            var grid = OverlayOptionsForm.ShowOptions(Grids, current, Mars.inPhoto.Core.Properties.Resources.OverlayController_SetGrid_Title);
            return grid.Do(selected =>
            {
                Settings.Default.OverlayGridType = Array.IndexOf(Grids, selected);
                Settings.Default.OverlayGridColor = selected.Color;
                Settings.Default.Save();
            });
        }
    }

    internal class Grid : OverlayItem
    {
        private readonly int verticalLineCount;
        private readonly int horizontalLineCount;

        public Grid(string title, int vertLines, int horzLines) : base(title)
        {
            verticalLineCount = vertLines;
            horizontalLineCount = horzLines;
        }

        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            if (verticalLineCount > 0)
            {
                // Dividing by count + 1 keeps lines off the edges: width 300 with 2 lines gives a
                // step of 100 and lines at Left + 100 and Left + 200.
                float step = bounds.Width/(float) (verticalLineCount + 1);
                float pos = bounds.Left + step;
                for (int i = 0; i < verticalLineCount; ++i)
                {
                    // Rectangle.Bottom is one past the last row, so Bottom - 1 keeps the line end
                    // inside the bounds; the same holds for Right below.
                    graphics.DrawLine(Pen, pos, bounds.Top, pos, bounds.Bottom-1);
                    pos += step;
                }
            }

            if (horizontalLineCount > 0)
            {
                float step = bounds.Height / (float)(horizontalLineCount + 1); 
                float pos = bounds.Top + step;
                for (int i = 0; i < horizontalLineCount; ++i)
                {
                    graphics.DrawLine(Pen, bounds.Left, pos, bounds.Right - 1, pos);
                    pos += step;
                }
            }
        }
    }
}
