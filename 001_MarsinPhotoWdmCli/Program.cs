using System;
using Mars.inPhoto.Core.Cli;

namespace Mars.inPhoto.Wdm.Cli
{
	/// <summary>
	/// The command-line program: the video camera program without windows, for one capture.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			new WdmApplication { IsCli = true }.Run<ConsoleBootstrapper>(args);
		}
	}
}
