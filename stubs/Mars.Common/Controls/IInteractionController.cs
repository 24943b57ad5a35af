// Stand-in for the maker's shared library: the mouse handler a LiveViewSurface forwards to.
using System;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>
	/// Receives the surface's mouse events in client coordinates and asks it back for a cursor or a
	/// repaint.
	/// </summary>
	public interface IInteractionController
	{
		event Action<Cursor> SetCursor;
		event Action Refresh;

		void OnMouseDown(MouseEventArgs e);
		void OnMouseMove(MouseEventArgs e);
		void OnMouseUp(MouseEventArgs e);
	}
}
