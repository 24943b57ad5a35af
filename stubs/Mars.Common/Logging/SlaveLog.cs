// Stand-in for the shared library's log of the single-instance checks (SlaveLog.log).
namespace Mars.Common.Logging
{
	public static class SlaveLog
	{
		private static readonly MarsLogger instance = new MarsLogger("SlaveLog");

		public static MarsLogger Instance { get { return instance; } }
	}
}
