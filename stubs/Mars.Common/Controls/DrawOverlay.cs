// Stand-in for the maker's shared library: the overlay painter a LiveViewSurface calls after the frame.
using System.Drawing;

namespace Mars.Common.Controls
{
	/// <summary>
	/// Paints over the frame. <paramref name="bounds"/> is the rectangle the frame occupies in the
	/// surface's client area.
	/// </summary>
	public delegate void DrawOverlay(Graphics graphics, Rectangle bounds);
}
