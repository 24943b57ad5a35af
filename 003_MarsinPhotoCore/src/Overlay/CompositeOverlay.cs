/*
 * Combines several overlay controllers into one. Drawing goes to each child in list order, using
 * the same graphics and bounds. Their menu items are merged into one list, with a separator
 * between non-empty groups. A null argument gives an empty composite.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Overlay {
	class CompositeOverlay : IOverlayController {
		readonly List<IOverlayController> overlays = new List<IOverlayController>();

		public CompositeOverlay(params IOverlayController[] overlays) {
			this.overlays.AddRange(overlays ?? new IOverlayController[] {});
		}

		public void Add(IOverlayController controller) {
			overlays.Add(controller);
		}

		public IEnumerable<MenuItemAdapter> MenuItems => GetMenuItems();

		IEnumerable<MenuItemAdapter> GetMenuItems() {
			IEnumerable<MenuItemSeparator> separator = Enumerable.Repeat(new MenuItemSeparator(), 1);

			// Each non-empty group gets a leading separator, and Skip(1) drops the first one. For
			// example, groups of 2, 0 and 1 items give A1 A2 | C1.
			return overlays.SelectMany(a => a.MenuItems.Any() ? separator.Concat(a.MenuItems) : a.MenuItems).Skip(1);
		}

		public void DrawOverlay(Graphics graphics, Rectangle bounds) {
			foreach (var overlay in overlays) {
				overlay.DrawOverlay(graphics, bounds);
			}
		}
	}
}
