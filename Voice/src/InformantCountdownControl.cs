using System;
using System.Drawing;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace Mars.inPhoto.Voice
{
	/// <summary>
	/// Box with the seconds left before the capture, placed over the bottom of the live view. The
	/// owner shows and hides it; Initialize ties it to the informant's countdown.
	/// </summary>
	public class InformantCountdownControl : Control
	{
		private IDisposable subscription;
		private int secondsLeft = -1;

		public InformantCountdownControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			Size = new Size(120, 64);
			Margin = new Padding(0, 0, 0, 12);
			BackColor = Color.FromArgb(48, 48, 48);
			ForeColor = Color.White;
			Font = new Font(FontFamily.GenericSansSerif, 30f, FontStyle.Bold);
		}

		/// <summary>
		/// Countdown values are handled on the given (UI) scheduler.
		/// </summary>
		public void Initialize(IScheduler scheduler)
		{
			subscription?.Dispose();
			subscription = null;
			if (!Informant.Available)
				return;
			subscription = Informant.Instance.Countdown
				.ObserveOn(scheduler)
				.Subscribe(seconds =>
				{
					secondsLeft = seconds;
					Invalidate();
				});
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// A hidden box forgets the last count, so the next capture does not open with it.
			if (!Visible)
				secondsLeft = -1;
			base.OnVisibleChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (var border = new Pen(ForeColor, 2))
				e.Graphics.DrawRectangle(border, 1, 1, Width - 3, Height - 3);
			if (secondsLeft < 0)
				return;
			TextRenderer.DrawText(e.Graphics, secondsLeft.ToString(), Font, ClientRectangle, ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				subscription?.Dispose();
			base.Dispose(disposing);
		}
	}
}
