/*
 * Blocks the caller until a delegate has run, normally on the UI thread behind a ControlScheduler.
 * The void form works only with that scheduler. The generic form runs on the thread pool for any
 * other scheduler, and turns a fault into a logged AggregateException returned as its result.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using Mars.Common.Logging;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Concurrency
{
	public static class SchedulerExtensions
	{
		public static void ScheduleAndWait(this IScheduler scheduler, Action action)
		{
			// The cast throws for any other scheduler, and Wait rethrows a failure of the action
			// wrapped in an AggregateException.
			var ctrl = (ControlScheduler) scheduler;
			var task = ctrl.Control.InvokeSync(action);
			task.Wait();
		}

		public static Result<T> ScheduleAndWait<T>(this IScheduler scheduler, Func<T> action)
		{
			Task<T> Schedule()
			{
				var ctrl = scheduler as ControlScheduler;
				if (ctrl != null)
				{
					return ctrl.Control.InvokeSync(action);
				}
				return Task.Run(action);
			}


			var task = Schedule();
			// WaitAny is used because it does not throw on a faulted task, so the fault can be
			// logged and returned below.
			Task.WaitAny(task);
			if (task.IsFaulted)
				return LogAggregateException(task.Exception.Flatten());

			return task.Result;
		}

		private static AggregateException LogAggregateException(AggregateException rootException)
		{
			var sb = new StringBuilder();
			sb.AppendFormat("Error while executing async task: {0}\r\nStack trace:{1}", rootException, rootException.StackTrace).AppendLine();
			// Each inner exception gets its own line with its stack trace, after the outer one.
			foreach (var ex in rootException.InnerExceptions)
				sb.AppendFormat(": {0}\r\nStack trace:{1}", ex, ex.StackTrace).AppendLine();

			Log.Error(sb.ToString());
			return rootException;
		}
	}
}
