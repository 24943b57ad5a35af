using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Concurrency
{
	/// <summary>
	/// ControlScheduler
	/// Schedules work to be executed with a Control's Invoke() method. This ensures that
	/// certain tasks (like UI operations) are done only on the main thread.
	/// </summary>
	public class ControlScheduler : IScheduler
	{
		private readonly Control control;

		/// <summary>
		/// Gets the scheduler's notion of current time.
		/// </summary>
		public DateTimeOffset Now
		{
			get { return Scheduler.Now; }
		}

		public Control Control
		{
			get { return control; }
		}

		/// <summary>
		/// Constructs a ControlScheduler object that dispatches all work to the
		/// specified control.
		/// </summary>
		/// <param name="control">The control to use for scheduling.</param>
		public ControlScheduler(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			this.control = control;
		}

		/// <summary>
		/// Schedules an action to be executed.
		/// </summary>
		/// <param name="state">State passed to the action to be executed.</param><param name="action">Action to be executed.</param>
		/// <typeparam name="TState">The type of the state passed to the scheduled action.</typeparam>
		/// <returns>The disposable object used to cancel the scheduled action (best effort).</returns>
		public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// The returned disposable is assigned only after the action runs, so disposing it
			// first cancels the action.
			var disposable = new SingleAssignmentDisposable();
			// The task is not awaited, so a cross-thread call returns before the action has run.
			control.InvokeSync(
				() =>
					{
						if (!disposable.IsDisposed)
							disposable.Disposable = action(this, state);
					});
			return disposable;
		}

		/// <summary>
		/// Schedules an action to be executed after dueTime.
		/// </summary>
		/// <param name="state">State passed to the action to be executed.</param><param name="action">Action to be executed.</param><param name="dueTime">Relative time after which to execute the action.</param>
		/// <typeparam name="TState">The type of the state passed to the scheduled action.</typeparam>
		/// <returns>The disposable object used to cancel the scheduled action (best effort).</returns>
		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			var dt = Now + dueTime;

			Func<IScheduler, TState, IDisposable> run = (scheduler1, state1) =>
				{
					// Normalize turns a past due time into zero, so overdue work runs at once.
					var delayMilliseconds = (int) Scheduler.Normalize(dt - Now).TotalMilliseconds;
					if (delayMilliseconds == 0)
						return action(scheduler1, state1);
					var disposable = new MultipleAssignmentDisposable();
					// A Windows Forms timer ticks on the UI thread, which is why it must be
					// created there.
					var timer = new Timer();
					timer.Tick +=
						(a, b) =>
							{
								var t = timer;
								if (t != null)
									t.Enabled = false;
								// Nulling the timer makes a later tick or dispose a no-op, so the
								// action fires at most once.
								timer = null;
								disposable.Disposable = action(scheduler1, state1);
							};
					timer.Interval = delayMilliseconds;
					timer.Enabled = true;
					disposable.Disposable = Disposable.Create(
						() =>
							{
								var t = timer;
								if (t != null)
									t.Enabled = false;
								timer = null;
							});
					return disposable;
				};

			// Off the UI thread the timer setup is itself marshalled, because the timer must be
			// created on the UI thread.
			return control.InvokeRequired ? Schedule(state, run) : run(this, state);
		}

		/// <summary>
		/// Schedules an action to be executed at dueTime.
		/// </summary>
		/// <param name="state">State passed to the action to be executed.</param><param name="action">Action to be executed.</param><param name="dueTime">Absolute time at which to execute the action.</param>
		/// <typeparam name="TState">The type of the state passed to the scheduled action.</typeparam>
		/// <returns>The disposable object used to cancel the scheduled action (best effort).</returns>
		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			return Schedule(state, dueTime - Now, action);
		}
	}
}
