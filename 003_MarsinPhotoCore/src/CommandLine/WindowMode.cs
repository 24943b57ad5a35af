/*
 * Window mode a command line can request; Default is the first value and so is zero.
 */
namespace Mars.inPhoto.Core.CommandLine
{
	public enum WindowMode
	{
		Default,
		Normal,
		Compact
	}
}
