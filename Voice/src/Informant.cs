using System;
using System.Reactive.Subjects;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.inPhoto.Voice.Properties;

namespace Mars.inPhoto.Voice
{
	/// <summary>
	/// Warns the person in front of the camera before a capture: speaks the set phrase and counts
	/// the set number of seconds down. Execute returns when the count reaches zero.
	/// </summary>
	public class Informant
	{
		private static readonly Lazy<bool> available = new Lazy<bool>(CanSpeak);
		private static readonly Lazy<Informant> instance = new Lazy<Informant>(() => new Informant());

		private readonly SpeechSynthesizer synthesizer = new SpeechSynthesizer();
		private readonly Subject<int> countdown = new Subject<int>();

		private Informant()
		{
		}

		/// <summary>
		/// True when speech output can be made on this machine.
		/// </summary>
		public static bool Available => available.Value;

		public static bool Enabled => Settings.Default.InformantEnabled;

		public static Informant Instance => instance.Value;

		/// <summary>
		/// Seconds left while Execute runs, from the set count down to 0. Values are pushed on
		/// Execute's thread.
		/// </summary>
		public IObservable<int> Countdown => countdown;

		/// <summary>
		/// Starts the phrase and counts down. It runs on the UI thread before a capture, so the
		/// waiting keeps window messages flowing and the countdown control can repaint.
		/// </summary>
		public void Execute()
		{
			var seconds = Math.Max(0, Settings.Default.InformantCountdown);
			Log.DebugFormat("Informant: speaking, counting down {0} s", seconds);
			synthesizer.SpeakAsync(Settings.Default.InformantPhrase);
			for (var left = seconds; left > 0; left--)
			{
				countdown.OnNext(left);
				Wait(TimeSpan.FromSeconds(1));
			}
			countdown.OnNext(0);
			// Lets the last value reach the control before the capture takes over the thread.
			Application.DoEvents();
		}

		/// <summary>
		/// Stops whatever is still being spoken.
		/// </summary>
		public void Reset()
		{
			synthesizer.SpeakAsyncCancelAll();
		}

		private static void Wait(TimeSpan time)
		{
			var until = DateTime.UtcNow + time;
			while (DateTime.UtcNow < until)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		private static bool CanSpeak()
		{
			try
			{
				new SpeechSynthesizer().Dispose();
				return true;
			}
			catch (Exception e)
			{
				Log.WarnFormat("Speech output is not available: {0}", e.Message);
				return false;
			}
		}
	}
}
