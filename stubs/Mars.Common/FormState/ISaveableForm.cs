// Stand-in for the shared library's ISaveableForm: the window properties whose state is saved.
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.FormState
{
	public interface ISaveableForm
	{
		FormWindowState WindowState { get; set; }

		Point Location { get; set; }

		Size Size { get; set; }
	}
}
