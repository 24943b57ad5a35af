/*
 * Holds the options read from the saved registry arguments and the process arguments. The console
 * code here reads Profile, Source and SaveAs, and sets Shutdown when asking another instance to
 * close.
 */
namespace Mars.inPhoto.Core.CommandLine
{
	public class CommandLineParameters
	{
		public bool Twain { get; set; }
		public string Profile { get; set; }
		public WindowMode WindowMode { get; set; }
		public bool Shutdown { get; set; }
		public bool Activate { get; set; }
		public bool DisableThumbnails { get; set; }
		public bool DisableStillPin { get; set; }

		public bool Capture { get; set; }
		public bool Process { get; set; }
		public string Source { get; set; }
		public string Mask { get; set; }
		public string SaveAs { get; set; }
	}
}
