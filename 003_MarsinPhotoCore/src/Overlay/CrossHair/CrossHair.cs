/*
 * Supplies the crosshair overlays. Utils keeps one shared instance of each style in a fixed array.
 * Load picks the instance at the stored type index and applies the stored color. Edit shows the
 * options form and writes the chosen item's index and color back to the application settings. The
 * array order defines what a stored index means, so reordering or inserting entries changes which
 * style existing settings select. Each style draws itself inside the given bounds with the
 * inherited Pen.
 */
using System;
using System.Drawing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Overlay;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.CrossHair
{
    internal static class Utils
    {
        private static readonly OverlayItem[] CrossHairs =
        {
            new OverlayItem.None(),
            new SimpleCenterCrossHair(),
            new FullCenterCrossHair(),
            new RatioPointsCrossHair()
        };

        public static OverlayItem Load()
        {
            // Load returns the shared array instance, not a copy, so the color set here is visible
            // to every holder of that item.
            var current = CrossHairs[Settings.Default.OverlayCrossHairType];
            current.Color = Settings.Default.OverlayCrossHairColor;
            return current;
        }

        public static Mars.Common.Tools.Maybe<OverlayItem> Edit(OverlayItem current)
        {
            var item = OverlayOptionsForm.ShowOptions(CrossHairs, current, Mars.inPhoto.Core.Properties.Resources.OverlayController_SetCrossHair_Title);
            return item.Do(selected =>
            {
                // The index is looked up in the same array Load reads from, so the next Load
                // returns this very instance.
                Settings.Default.OverlayCrossHairType = Array.IndexOf(CrossHairs, selected);
                Settings.Default.OverlayCrossHairColor = selected.Color;
                Settings.Default.Save();
            });
        }

    }

    internal class FullCenterCrossHair : OverlayItem
    {
        private const float CrossHairSize = 15f;

        public FullCenterCrossHair() : base(Resources.FullCentreCrossHair)
        {
        }

        /// <summary>
        /// Draws four arms from the edges towards the center and stops each one 7.5 px short of it,
        /// so a 15 px gap stays open; for bounds at left 0 and width 200 the horizontal arms end at
        /// 92.5 and restart at 107.5.
        /// </summary>
        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            float centerX = bounds.Left + bounds.Width/2f;
            float leftX = centerX - CrossHairSize/2;
            float rightX = centerX + CrossHairSize/2;
            float centerY = bounds.Top + bounds.Height/2f;
            float topY = centerY - CrossHairSize/2;
            float bottomY = centerY + CrossHairSize/2;
            graphics.DrawLine(Pen, bounds.Left, centerY, leftX, centerY);
            graphics.DrawLine(Pen, rightX, centerY, bounds.Right, centerY);
            graphics.DrawLine(Pen, centerX, bounds.Top, centerX, topY);
            graphics.DrawLine(Pen, centerX, bottomY, centerX, bounds.Bottom);
        }
    }

    internal class RatioPointsCrossHair : OverlayItem
    {
        private const float CrossHairSize = 15f;

        public RatioPointsCrossHair() : base(Resources.RatioPointsCrossHair)
        {
        }

        /// <summary>
        /// Places a 15 px cross at each of the four rule-of-thirds intersections and one at the
        /// center; width 300 from left 0 gives thirds at 100 and 200 and the center at 150.
        /// </summary>
        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            float leftThirdX = bounds.Left + bounds.Width / 3f;
            float rightThirdX = bounds.Right - bounds.Width / 3f;
            float centerX = bounds.Left + bounds.Width / 2f;
            float topThirdY = bounds.Top + bounds.Height / 3f;
            float bottomThirdY = bounds.Bottom - bounds.Height / 3f;
            float centerY = bounds.Top + bounds.Height / 2f;
            DrawCross(graphics, leftThirdX, topThirdY);
            DrawCross(graphics, rightThirdX, topThirdY);
            DrawCross(graphics, leftThirdX, bottomThirdY);
            DrawCross(graphics, rightThirdX, bottomThirdY);
            DrawCross(graphics, centerX, centerY);
        }

        private void DrawCross(Graphics graphics, float centerX, float centerY)
        {
            float leftX = centerX - CrossHairSize / 2;
            float rightX = centerX + CrossHairSize / 2;
            float topY = centerY - CrossHairSize / 2;
            float bottomY = centerY + CrossHairSize / 2;
            graphics.DrawLine(Pen, leftX, centerY, rightX, centerY);
            graphics.DrawLine(Pen, centerX, topY, centerX, bottomY);
        }
    }

    internal class SimpleCenterCrossHair : OverlayItem
    {
        public SimpleCenterCrossHair() : base(Resources.SimpleCentreCrossHair)
        {
        }

        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            graphics.DrawSimpleCenter(bounds, Pen);
        }
    }
}
