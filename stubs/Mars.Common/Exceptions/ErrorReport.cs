// Stand-in for the shared library's ErrorReport: the files that describe a problem (the logs in
// the user data folder), gathered for sending.
using System;
using System.Collections.Generic;
using System.IO;

namespace Mars.Common.Exceptions
{
	public class ErrorReport
	{
		public ErrorReport()
		{
			Created = DateTime.Now;
			Files = new List<string>(Directory.GetFiles(AppInfo.UserDataDir, "*.log"));
		}

		public DateTime Created { get; private set; }

		public IList<string> Files { get; private set; }
	}
}
