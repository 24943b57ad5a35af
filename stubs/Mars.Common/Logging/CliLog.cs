// Stand-in for the shared library's log of the command-line program (CliLog.log).
namespace Mars.Common.Logging
{
	public static class CliLog
	{
		private static readonly MarsLogger instance = new MarsLogger("CliLog");

		public static MarsLogger Instance { get { return instance; } }
	}
}
