// Stand-in for the shared library's ControlUtils.
using System.Windows.Forms;

namespace Mars.Common.Tools
{
	public static class ControlUtils
	{
		public static void EnableControls(bool enabled, params Control[] controls)
		{
			foreach (var control in controls)
				control.Enabled = enabled;
		}
	}
}
