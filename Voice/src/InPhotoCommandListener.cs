using System;
using System.Speech.Recognition;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Voice.Properties;

namespace Mars.inPhoto.Voice
{
	/// <summary>
	/// Listens to the microphone for the program's spoken commands and raises one event per
	/// command, carrying the recognized phrase. It listens only when a recognizer is installed and
	/// voice commands are enabled in the settings at the time Instance is first used.
	/// </summary>
	public class InPhotoCommandListener
	{
		public const string CaptureToFilePhrase = "Capture to file";
		public const string CaptureToTwainPhrase = "Capture to TWAIN";
		public const string UpdateAeAfPhrase = "Update focus";

		/// <summary>
		/// Phrases heard with less confidence than this are ignored.
		/// </summary>
		private const float MinConfidence = 0.7f;

		private static readonly Lazy<bool> recognitionAvailable = new Lazy<bool>(HasRecognizer);
		private static readonly Lazy<InPhotoCommandListener> instance =
			new Lazy<InPhotoCommandListener>(() => new InPhotoCommandListener());

		private readonly SpeechRecognitionEngine engine;

		private InPhotoCommandListener()
		{
			if (!SpeechRecognitionAvailable || !Settings.Default.VoiceCommandsEnabled)
			{
				Log.Info("Voice commands are off");
				return;
			}
			engine = new SpeechRecognitionEngine();
			engine.LoadGrammar(new Grammar(new GrammarBuilder(
				new Choices(CaptureToFilePhrase, CaptureToTwainPhrase, UpdateAeAfPhrase))));
			engine.SpeechRecognized += (s, e) => OnRecognized(e.Result.Text, e.Result.Confidence);
			engine.SetInputToDefaultAudioDevice();
			engine.RecognizeAsync(RecognizeMode.Multiple);
		}

		public static bool SpeechRecognitionAvailable => recognitionAvailable.Value;

		public static InPhotoCommandListener Instance => instance.Value;

		public event EventHandler<EventArgs<string>> CaptureToTwain;
		public event EventHandler<EventArgs<string>> CaptureToFile;
		public event EventHandler<EventArgs<string>> UpdateAeAf;

		internal void OnRecognized(string phrase, float confidence)
		{
			Log.DebugFormat("Voice: heard \"{0}\" ({1:0.00})", phrase, confidence);
			if (confidence < MinConfidence)
				return;
			var args = new EventArgs<string>(phrase);
			switch (phrase)
			{
				case CaptureToFilePhrase:
					CaptureToFile?.Invoke(this, args);
					break;
				case CaptureToTwainPhrase:
					CaptureToTwain?.Invoke(this, args);
					break;
				case UpdateAeAfPhrase:
					UpdateAeAf?.Invoke(this, args);
					break;
			}
		}

		private static bool HasRecognizer()
		{
			try
			{
				return SpeechRecognitionEngine.InstalledRecognizers().Count > 0;
			}
			catch (Exception e)
			{
				Log.WarnFormat("Speech recognition is not available: {0}", e.Message);
				return false;
			}
		}
	}
}
