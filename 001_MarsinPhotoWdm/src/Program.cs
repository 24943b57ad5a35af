/*
 * Turns on visual styles and GDI text rendering for controls, then runs the video camera program
 * with Bootstrapper.
 */
using System;
using System.Windows.Forms;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			new WdmApplication().Run<Bootstrapper>(args);
		}
	}
}
