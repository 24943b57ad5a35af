using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Voice;
using Xunit;
using VoiceSettings = Mars.inPhoto.Voice.Properties.Settings;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The voice module as the presenter drives it through VoiceService: the informant before a
	/// capture and the spoken commands.
	/// </summary>
	public class VoiceTests
	{
		private static RunningProgram Start(string images, bool camera = true)
		{
			var cameras = RunningProgram.CameraFolder();
			if (camera)
				RunningProgram.SavePicture(Path.Combine(cameras, "A.png"));
			return new RunningProgram(cameras, s =>
			{
				s.ImageFolder = images;
				s.UseImageCounter = s.AskBeforeSave = s.LimitImageSize = false;
			});
		}

		private static IEnumerable<Control> Descendants(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
		}

		/// <summary>
		/// While the countdown runs, the box over the live view shows and the status warns; after
		/// the capture the box is hidden and the picture is saved.
		/// </summary>
		[Fact]
		public void TheInformantCountsDownOverTheLiveViewAroundACapture()
		{
			var voice = VoiceSettings.Default;
			voice.InformantEnabled = true;
			voice.InformantCountdown = 1;
			try
			{
				var images = TestEnvironment.NewFolder();
				using (var program = Start(images))
				{
					Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.MenuItem(Resources.Main_CaptureToFile).Enabled)));
					var box = program.OnUi(() => Descendants(program.Form).OfType<InformantCountdownControl>().Single());
					var seen = new List<Tuple<int, bool, string>>();
					using (Informant.Instance.Countdown.Subscribe(n => seen.Add(Tuple.Create(n, box.Visible, program.StatusText))))
						program.Click(Resources.Main_CaptureToFile);

					Assert.Equal(new[] { 1, 0 }, seen.Select(s => s.Item1));
					Assert.All(seen, s => Assert.True(s.Item2));
					Assert.Equal("Attention. Look into the camera. Shooting.", seen.Last().Item3);
					Assert.False(program.OnUi(() => box.Visible));
					Assert.Single(Directory.GetFiles(images));
				}
			}
			finally
			{
				voice.InformantEnabled = false;
				voice.InformantCountdown = 3;
			}
		}

		/// <summary>
		/// A heard command captures only when speech recognition exists and the command is enabled
		/// (here: no camera leaves capture to file disabled). The machine has no recognizer, so the
		/// test stands one in for the listener.
		/// </summary>
		[Theory]
		[InlineData(true, true, true)]
		[InlineData(false, true, false)]
		[InlineData(true, false, false)]
		public void AVoiceCommandCapturesOnlyWhenRecognitionExistsAndTheCommandIsEnabled(bool recognition, bool camera, bool captures)
		{
			var field = typeof(InPhotoCommandListener).GetField("recognitionAvailable", BindingFlags.NonPublic | BindingFlags.Static);
			var original = field.GetValue(null);
			field.SetValue(null, new Lazy<bool>(() => recognition));
			try
			{
				var images = TestEnvironment.NewFolder();
				using (var program = Start(images, camera))
				{
					if (camera)
						Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.MenuItem(Resources.Main_CaptureToFile).Enabled)));
					InPhotoCommandListener.Instance.OnRecognized(InPhotoCommandListener.CaptureToFilePhrase, 0.9f);

					var saved = RunningProgram.WaitFor(() => Directory.GetFiles(images).Length > 0, TimeSpan.FromSeconds(captures ? 15 : 2));
					Assert.Equal(captures, saved);
					if (!captures)
						Assert.NotEqual(InPhotoCommandListener.CaptureToFilePhrase, program.StatusText);
				}
			}
			finally
			{
				field.SetValue(null, original);
			}
		}
	}
}
