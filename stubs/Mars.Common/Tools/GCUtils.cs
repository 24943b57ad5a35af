// Stand-in for the shared library's GCUtils: forced collection with a memory usage log line.
using System;
using System.Diagnostics;
using Mars.Common.Logging;

namespace Mars.Common.Tools
{
	public static class GCUtils
	{
		public static void CollectAndLogUsage()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			using (var process = Process.GetCurrentProcess())
			{
				Log.DebugFormat("Memory: managed {0} KB, working set {1} KB, private {2} KB",
					GC.GetTotalMemory(false) / 1024, process.WorkingSet64 / 1024, process.PrivateMemorySize64 / 1024);
			}
		}
	}
}
