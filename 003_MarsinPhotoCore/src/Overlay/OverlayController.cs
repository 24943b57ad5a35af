using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Overlay
{
    /// <summary>
    /// The grid and the cross hair over the live view: Set Grid and Set Cross Hair choose them,
    /// the settings keep them.
    /// </summary>
    internal class OverlayController : IOverlayController
    {
        private OverlayItem grid;
        private OverlayItem crossHair;

        public OverlayController()
        {
            grid = Grid.Utils.Load();
            crossHair = CrossHair.Utils.Load();
        }

        public IEnumerable<MenuItemAdapter> MenuItems
        {
            get
            {
                yield return new MenuItemAdapter(Resources.Main_SetGrid, null, (s, e) => EditGrid());
                yield return new MenuItemAdapter(Resources.Main_SetCrossHair, null, (s, e) => EditCrossHair());
            }
        }

        public void DrawOverlay(Graphics graphics, Rectangle bounds)
        {
            grid.Draw(graphics, bounds);
            crossHair.Draw(graphics, bounds);
        }

        private void EditGrid()
        {
            Grid.Utils.Edit(grid).Do(selected =>
            {
                grid = selected;
                RefreshViews();
            });
        }

        private void EditCrossHair()
        {
            CrossHair.Utils.Edit(crossHair).Do(selected =>
            {
                crossHair = selected;
                RefreshViews();
            });
        }

        /// <summary>
        /// Repaints the open windows, so the change shows even while no new frame arrives.
        /// </summary>
        internal static void RefreshViews()
        {
            foreach (Form form in Application.OpenForms)
                form.Invalidate(true);
        }
    }
}
