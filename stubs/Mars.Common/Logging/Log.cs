// Stand-in for the shared library's main log: static methods writing to the logger set by Init.
namespace Mars.Common.Logging
{
	public static class Log
	{
		private const string DefaultName = "MainLog";
		private static readonly object syncRoot = new object();
		private static MarsLogger instance;

		/// <summary>
		/// Chooses the log file name; before Init the main log is MainLog.
		/// </summary>
		public static void Init(string name)
		{
			lock (syncRoot)
				instance = new MarsLogger(name);
		}

		public static MarsLogger Instance
		{
			get
			{
				lock (syncRoot)
					return instance ?? (instance = new MarsLogger(DefaultName));
			}
		}

		public static void Debug(string message) { Instance.Debug(message); }
		public static void DebugFormat(string format, params object[] args) { Instance.DebugFormat(format, args); }
		public static void Info(string message) { Instance.Info(message); }
		public static void InfoFormat(string format, params object[] args) { Instance.InfoFormat(format, args); }
		public static void Warn(string message) { Instance.Warn(message); }
		public static void WarnFormat(string format, params object[] args) { Instance.WarnFormat(format, args); }
		public static void Error(string message) { Instance.Error(message); }
		public static void ErrorFormat(string format, params object[] args) { Instance.ErrorFormat(format, args); }
	}
}
