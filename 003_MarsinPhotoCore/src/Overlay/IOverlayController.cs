/*
 * An overlay supplies its own menu items and paints itself onto a Graphics within the given
 * bounds.
 */
using System.Collections.Generic;
using System.Drawing;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Overlay
{
	internal interface IOverlayController
	{
		IEnumerable<MenuItemAdapter> MenuItems { get; }

		void DrawOverlay(Graphics graphics, Rectangle bounds);
	}
}
