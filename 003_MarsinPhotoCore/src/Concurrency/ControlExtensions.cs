/*
 * Runs a delegate on a control's UI thread and returns a Task for it. Called off that thread on a
 * control with a handle, it posts the work with BeginInvoke, and the task ends at EndInvoke.
 * Otherwise it runs the delegate at once on the calling thread and returns a task that has already
 * finished.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Concurrency
{
	public static class ControlExtensions
	{
		public static Task InvokeSync(this Control control, Action action)
		{
			if (control.IsHandleCreated && control.InvokeRequired)
				return Task.Factory.FromAsync(control.BeginInvoke(action), control.EndInvoke);
			var task = new Task(action);
			task.RunSynchronously();
			return task;
		}

		public static Task<T> InvokeSync<T>(this Control control, Func<T> action)
		{
			if (control.IsHandleCreated && control.InvokeRequired)
				return Task.Factory.FromAsync(control.BeginInvoke(action), ar => (T) control.EndInvoke(ar));
			var task = new Task<T>(action);
			task.RunSynchronously();
			return task;
		}
	}
}
