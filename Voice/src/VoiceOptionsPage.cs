/*
 * Lets the user edit the four voice settings. Switches for a speech feature this machine lacks are
 * disabled, and the grey note names each missing feature. The phrase and countdown fields follow
 * the informant switch through UpdateEnables, which runs on each check change, on load and on
 * reset. LoadFromSettings remembers the loaded voice-command value so ApplyAfterRestartText can
 * report a change. SaveToSettings writes the phrase trimmed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Options;
using Mars.inPhoto.Voice.Properties;

namespace Mars.inPhoto.Voice
{
	/// <summary>
	/// Options page for the informant (phrase and countdown before a capture) and voice commands.
	/// Switches for what this machine cannot do are shown disabled with a note.
	/// </summary>
	public class VoiceOptionsPage : UserControl, IOptionPage
	{
		private readonly Label lblCaption = new Label();
		private readonly CheckBox chkInformant = new CheckBox();
		private readonly Label lblPhrase = new Label();
		private readonly TextBox txtPhrase = new TextBox();
		private readonly Label lblCountdown = new Label();
		private readonly NumericUpDown spinCountdown = new NumericUpDown();
		private readonly CheckBox chkVoiceCommands = new CheckBox();
		private readonly Label lblNotes = new Label();
		private bool loadedVoiceCommands;

		public VoiceOptionsPage()
		{
			InitializeComponent();
			chkInformant.Enabled = Informant.Available;
			chkVoiceCommands.Enabled = InPhotoCommandListener.SpeechRecognitionAvailable;
			var notes = "";
			if (!Informant.Available)
				notes += "Speech output is not available on this computer." + Environment.NewLine;
			if (!InPhotoCommandListener.SpeechRecognitionAvailable)
				notes += "Speech recognition is not available on this computer." + Environment.NewLine;
			lblNotes.Text = notes;
			UpdateEnables();
		}

		public string Caption => lblCaption.Text;

		public Control Control => this;

		public int Index => 50;

		/// <summary>
		/// A blank or whitespace-only phrase is an error only while the informant switch is
		/// checked; with it off the phrase is not checked.
		/// </summary>
		public string ErrorText => chkInformant.Checked && txtPhrase.Text.Trim().Length == 0
			? "Enter the phrase to speak before a capture."
			: string.Empty;

		/// <summary>
		/// The listener reads its switch once, at its start.
		/// </summary>
		public string ApplyAfterRestartText => chkVoiceCommands.Checked != loadedVoiceCommands
			? "Voice commands are turned on or off when the program starts again."
			: string.Empty;

		public void LoadFromSettings()
		{
			chkInformant.Checked = Settings.Default.InformantEnabled;
			txtPhrase.Text = Settings.Default.InformantPhrase;
			// The stored count is clamped to the spinner's 0 to 10 range first, because
			// NumericUpDown.Value throws on a value outside it: a stored 15 shows as 10, a stored
			// -2 as 0.
			spinCountdown.Value = Math.Max(spinCountdown.Minimum, Math.Min(spinCountdown.Maximum, Settings.Default.InformantCountdown));
			// Kept so ApplyAfterRestartText compares against the value at load time, even after
			// SaveToSettings has stored a new one.
			chkVoiceCommands.Checked = loadedVoiceCommands = Settings.Default.VoiceCommandsEnabled;
			UpdateEnables();
		}

		public void SaveToSettings()
		{
			Settings.Default.InformantEnabled = chkInformant.Checked;
			Settings.Default.InformantPhrase = txtPhrase.Text.Trim();
			Settings.Default.InformantCountdown = (int)spinCountdown.Value;
			Settings.Default.VoiceCommandsEnabled = chkVoiceCommands.Checked;
		}

		public void Reset()
		{
			chkInformant.Checked = false;
			// Defaults are read from the DefaultSettingValue attributes as strings, so the
			// countdown's "3" is parsed into 3.
			txtPhrase.Text = DefaultOf(nameof(Settings.InformantPhrase));
			spinCountdown.Value = int.Parse(DefaultOf(nameof(Settings.InformantCountdown)));
			chkVoiceCommands.Checked = false;
			UpdateEnables();
		}

		private static string DefaultOf(string setting)
		{
			return (string)Settings.Default.Properties[setting].DefaultValue;
		}

		private void UpdateEnables()
		{
			// Uses Enabled as well as Checked, so a switch disabled for lack of speech output
			// keeps the fields disabled even when the loaded setting checks it.
			var informant = chkInformant.Enabled && chkInformant.Checked;
			lblPhrase.Enabled = txtPhrase.Enabled = informant;
			lblCountdown.Enabled = spinCountdown.Enabled = informant;
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			lblCaption.Text = "Voice";
			lblCaption.Font = new Font(Font, FontStyle.Bold);
			lblCaption.SetBounds(8, 8, 380, 20);

			chkInformant.Text = "Speak a warning and count down before each capture";
			chkInformant.SetBounds(8, 40, 380, 24);
			chkInformant.CheckedChanged += (s, e) => UpdateEnables();

			lblPhrase.Text = "Phrase:";
			lblPhrase.SetBounds(28, 72, 130, 20);
			txtPhrase.SetBounds(160, 70, 228, 20);

			lblCountdown.Text = "Countdown, seconds:";
			lblCountdown.SetBounds(28, 100, 130, 20);
			spinCountdown.Minimum = 0;
			spinCountdown.Maximum = 10;
			spinCountdown.SetBounds(160, 98, 60, 20);

			chkVoiceCommands.Text = string.Format("Listen to voice commands (\"{0}\", \"{1}\", \"{2}\")",
				InPhotoCommandListener.CaptureToFilePhrase, InPhotoCommandListener.CaptureToTwainPhrase,
				InPhotoCommandListener.UpdateAeAfPhrase);
			chkVoiceCommands.SetBounds(8, 136, 380, 36);

			lblNotes.ForeColor = SystemColors.GrayText;
			lblNotes.SetBounds(8, 180, 380, 40);

			Controls.AddRange(new Control[] { lblCaption, chkInformant, lblPhrase, txtPhrase, lblCountdown, spinCountdown, chkVoiceCommands, lblNotes });
			Name = "VoiceOptionsPage";
			Size = new Size(400, 230);
			ResumeLayout(false);
		}
	}
}
