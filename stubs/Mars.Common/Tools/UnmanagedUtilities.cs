// Stand-in for the shared library's UnmanagedUtilities: window activation.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mars.Common.Tools
{
	public static class UnmanagedUtilities
	{
		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Restores the window if minimised and brings it to the front. The Win32 call is only
		/// made on Windows.
		/// </summary>
		public static void BringAppToFront(IntPtr handle)
		{
			var form = Control.FromHandle(handle) as Form;
			if (form != null)
			{
				if (form.WindowState == FormWindowState.Minimized)
					form.WindowState = FormWindowState.Normal;
				form.Activate();
				form.BringToFront();
			}
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				SetForegroundWindow(handle);
		}
	}
}
