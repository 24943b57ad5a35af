// Stand-in for the shared library's logger: appends timestamped lines to <name>.log in the user
// data folder.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Mars.Common.Logging
{
	public class MarsLogger
	{
		private readonly object syncRoot = new object();
		private readonly string name;
		private string filePath;

		public MarsLogger(string name)
		{
			this.name = name;
		}

		public string Name { get { return name; } }

		/// <summary>
		/// Resolved on first write, so AppInfo can be initialised after the logger is created.
		/// </summary>
		public string FilePath
		{
			get
			{
				if (filePath == null)
					filePath = Path.Combine(AppInfo.UserDataDir, name + ".log");
				return filePath;
			}
		}

		public void Debug(string message) { Write("DEBUG", message); }
		public void DebugFormat(string format, params object[] args) { Write("DEBUG", Format(format, args)); }
		public void Info(string message) { Write("INFO", message); }
		public void InfoFormat(string format, params object[] args) { Write("INFO", Format(format, args)); }
		public void Warn(string message) { Write("WARN", message); }
		public void WarnFormat(string format, params object[] args) { Write("WARN", Format(format, args)); }
		public void Error(string message) { Write("ERROR", message); }
		public void ErrorFormat(string format, params object[] args) { Write("ERROR", Format(format, args)); }

		/// <summary>
		/// Without arguments the text is taken as it is, so braces in it need no escaping.
		/// </summary>
		private static string Format(string format, object[] args)
		{
			if (args == null || args.Length == 0)
				return format;
			try
			{
				return string.Format(CultureInfo.InvariantCulture, format, args);
			}
			catch (FormatException)
			{
				return format + " [" + string.Join(", ", args) + "]";
			}
		}

		/// <summary>
		/// Logging never throws: a line that cannot be written is dropped.
		/// </summary>
		private void Write(string level, string message)
		{
			var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2,-5} {3}",
				DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, message);
			lock (syncRoot)
			{
				try
				{
					File.AppendAllText(FilePath, line + Environment.NewLine);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}
}
