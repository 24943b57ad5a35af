// Stand-in for the maker's shared library: an interaction controller that ignores the mouse.
using System;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	public class NoInteractionController : IInteractionController
	{
		public event Action<Cursor> SetCursor = _ => { };
		public event Action Refresh = () => { };

		public void OnMouseDown(MouseEventArgs e) { }
		public void OnMouseMove(MouseEventArgs e) { }
		public void OnMouseUp(MouseEventArgs e) { }
	}
}
