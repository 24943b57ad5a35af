// Stand-in for the shared library's Disposable: runs an action once when disposed.
using System;
using System.Threading;

namespace Mars.Common.Tools
{
	public class Disposable : IDisposable
	{
		private Action action;

		public Disposable(Action action)
		{
			this.action = action;
		}

		public void Dispose()
		{
			var toRun = Interlocked.Exchange(ref action, null);
			if (toRun != null)
				toRun();
		}
	}
}
