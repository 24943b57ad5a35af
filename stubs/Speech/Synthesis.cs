// Stand-in for the Windows speech library's synthesizer (System.Speech.Synthesis): these machines
// have no speech engine, so every phrase is written to the program's log instead of being spoken.
using System;
using Mars.Common.Logging;

namespace System.Speech.Synthesis
{
	public sealed class SpeechSynthesizer : IDisposable
	{
		private bool disposed;

		/// <summary>
		/// Returns at once: the phrase goes to the log, there is no sound to wait for.
		/// </summary>
		public void SpeakAsync(string textToSpeak)
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(SpeechSynthesizer));
			Log.InfoFormat("Speech: \"{0}\"", textToSpeak);
		}

		/// <summary>
		/// Nothing is ever left playing, so there is nothing to stop; the call is logged.
		/// </summary>
		public void SpeakAsyncCancelAll()
		{
			Log.Debug("Speech: cancelled");
		}

		public void Dispose()
		{
			disposed = true;
		}
	}
}
