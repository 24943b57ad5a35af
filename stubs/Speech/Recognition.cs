// Stand-in for the Windows speech library's recognizer (System.Speech.Recognition): these machines
// have no speech recognizer, so none is listed as installed and an engine cannot be created.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Speech.Recognition
{
	public enum RecognizeMode
	{
		Single,
		Multiple
	}

	public class RecognizerInfo
	{
		internal RecognizerInfo()
		{
		}
	}

	public class Choices
	{
		public Choices(params string[] phrases)
		{
			Phrases = phrases.ToList();
		}

		internal IList<string> Phrases { get; }
	}

	public class GrammarBuilder
	{
		public GrammarBuilder(Choices alternateChoices)
		{
			Choices = alternateChoices;
		}

		internal Choices Choices { get; }
	}

	public class Grammar
	{
		public Grammar(GrammarBuilder builder)
		{
			Builder = builder;
		}

		internal GrammarBuilder Builder { get; }
	}

	public class RecognitionResult
	{
		internal RecognitionResult(string text, float confidence)
		{
			Text = text;
			Confidence = confidence;
		}

		public string Text { get; }

		public float Confidence { get; }
	}

	public class SpeechRecognizedEventArgs : EventArgs
	{
		internal SpeechRecognizedEventArgs(RecognitionResult result)
		{
			Result = result;
		}

		public RecognitionResult Result { get; }
	}

	public sealed class SpeechRecognitionEngine : IDisposable
	{
		/// <summary>
		/// No recognizer exists on these machines.
		/// </summary>
		public static ReadOnlyCollection<RecognizerInfo> InstalledRecognizers()
		{
			return new List<RecognizerInfo>().AsReadOnly();
		}

		/// <summary>
		/// Fails as an engine fails without an installed recognizer; callers check
		/// InstalledRecognizers first.
		/// </summary>
		public SpeechRecognitionEngine()
		{
			throw new PlatformNotSupportedException("No speech recognizer is installed.");
		}

		public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;

		public void LoadGrammar(Grammar grammar)
		{
		}

		public void SetInputToDefaultAudioDevice()
		{
		}

		public void RecognizeAsync(RecognizeMode mode)
		{
		}

		public void Dispose()
		{
		}
	}
}
