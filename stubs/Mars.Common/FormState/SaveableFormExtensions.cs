// Stand-in for the shared library's form sizing helper.
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.FormState
{
	public static class SaveableFormExtensions
	{
		/// <summary>
		/// Sets the form's minimum size so that the child can not get smaller than
		/// minimumChildSize, and returns the part of the form's size that is not the child's.
		/// Example: a 800x600 form with a 640x480 child and a 320x240 minimum gets a 480x360
		/// minimum size, and 160x120 is returned.
		/// </summary>
		public static Size SetMinimumSizeByChild(this ISaveableForm form, Control child, Size minimumChildSize)
		{
			var sizeWithoutChild = form.Size - child.Size;
			var window = form as Form;
			if (window != null)
				window.MinimumSize = sizeWithoutChild + minimumChildSize;
			return sizeWithoutChild;
		}
	}
}
