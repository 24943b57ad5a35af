using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autofac;
using Mars.inPhoto.Core.Options;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Xunit;
using VoiceSettings = Mars.inPhoto.Voice.Properties.Settings;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The Options dialog as the running program shows it (Options in the main menu, or the file
	/// page alone when a capture has no usable file name), and the external tools it keeps,
	/// started after a capture.
	/// </summary>
	public class OptionsTests : IDisposable
	{
		private readonly string prefix = Settings.Default.ImagePrefix;
		private readonly ExternalTool[] tools = Settings.Default.ExternalTools;
		private readonly string phrase = VoiceSettings.Default.InformantPhrase;
		private readonly string algorithm = Settings.Default.ImageProcessingType;

		/// <summary>The stored file prefix, tools and voice phrase are put back.</summary>
		public void Dispose()
		{
			Settings.Default.ImagePrefix = prefix;
			Settings.Default.ExternalTools = tools;
			Settings.Default.ImageProcessingType = algorithm;
			Settings.Default.Save();
			VoiceSettings.Default.InformantPhrase = phrase;
			VoiceSettings.Default.Save();
		}

		private static RunningProgram Start(string imageFolder, Action<Settings> settings = null)
		{
			return CaptureTests.Start(imageFolder, s =>
			{
				s.ExternalTools = new ExternalTool[0];
				settings?.Invoke(s);
				s.Save();
			});
		}

		/// <summary>Shows the page of this name in the dialog.</summary>
		private static Control ShowPage(Form form, string name)
		{
			var pages = form.Controls.OfType<ListBox>().Single();
			for (var i = 0; form.Controls.Find(name, true).Length == 0; i++)
				pages.SelectedIndex = i;
			return form.Controls.Find(name, true).Single();
		}

		/// <summary>What the settings store holds, read by a settings object of its own.</summary>
		private static Settings Stored => new Settings();

		/// <summary>
		/// OK takes the values of the pages, of the core and of another module, into the settings
		/// and stores them; Cancel leaves both.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void OkSavesThePagesAndCancelDoesNot(bool ok)
		{
			using (var program = Start(TestEnvironment.NewFolder()))
			{
				var oldPhrase = VoiceSettings.Default.InformantPhrase;
				program.Answer<OptionsForm>(Resources.Main_MenuOptions, form =>
				{
					RunningProgram.Find<TextBox>(form, "txtPrefix").Text = "Passport";
					ShowPage(form, "VoiceOptionsPage").Controls.OfType<TextBox>().Single().Text = "Smile";
					RunningProgram.Find<Button>(form, ok ? "btnOk" : "btnCancel").PerformClick();
				});

				var prefix = ok ? "Passport" : "ID";
				var phrase = ok ? "Smile" : oldPhrase;
				Assert.Equal(prefix, Settings.Default.ImagePrefix);
				Assert.Equal(prefix, Stored.ImagePrefix);
				Assert.Equal(phrase, VoiceSettings.Default.InformantPhrase);
				Assert.Equal(phrase, new VoiceSettings().InformantPhrase);
			}
		}

		/// <summary>
		/// A saved algorithm that is not listed leaves the processing page with none chosen; OK
		/// still saves the pages and keeps that algorithm.
		/// </summary>
		[Fact]
		public void OkWithNoAlgorithmChosenSavesThePages()
		{
			using (var program = Start(TestEnvironment.NewFolder(), s => s.ImageProcessingType = "Not listed"))
			{
				program.Answer<OptionsForm>(Resources.Main_MenuOptions, form =>
				{
					RunningProgram.Find<TextBox>(form, "txtPrefix").Text = "Passport";
					RunningProgram.Find<Button>(form, "btnOk").PerformClick();
				});

				Assert.Equal("Passport", Stored.ImagePrefix);
				Assert.Equal("Not listed", Stored.ImageProcessingType);
			}
		}

		/// <summary>
		/// A capture whose file prefix cannot be in a file name opens the file page alone; OK with
		/// a usable prefix saves the picture under it, Cancel saves nothing.
		/// </summary>
		[Theory]
		[InlineData("btnOk", "Passport0005.png")]
		[InlineData("btnCancel", null)]
		public void AnUnusablePrefixAsksForTheFilePageBeforeSaving(string button, string saved)
		{
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images, s => s.ImagePrefix = "a/b"))
			{
				string[] pages = null;
				program.Answer<OptionsForm>(Resources.Main_CaptureToFile, form =>
				{
					pages = form.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
					RunningProgram.Find<TextBox>(form, "txtPrefix").Text = "Passport";
					RunningProgram.Find<Button>(form, button).PerformClick();
				});

				Assert.Single(pages);
				Assert.Equal(saved == null ? new string[0] : new[] { saved }, Directory.GetFiles(images).Select(Path.GetFileName));
			}
		}

		/// <summary>
		/// OK with a page whose values cannot be used shows why and keeps the dialog open; nothing
		/// is saved, not even the other values.
		/// </summary>
		[Fact]
		public void AnUnusableValueKeepsTheDialogOpenAndSavesNothing()
		{
			using (var program = Start(TestEnvironment.NewFolder()))
			{
				var ask = Settings.Default.AskBeforeSave;
				bool stayedOpen = false, reasonShown = false;
				program.Answer<OptionsForm>(Resources.Main_MenuOptions, form =>
				{
					RunningProgram.Find<CheckBox>(form, "cbAskBeforeSave").Checked = !ask;
					RunningProgram.Find<TextBox>(form, "txtPrefix").Text = "a/b";
					RunningProgram.Find<Button>(form, "btnOk").PerformClick();
					stayedOpen = form.DialogResult == DialogResult.None;
					reasonShown = form.Controls.OfType<Label>().Any(l => l.Text == Resources.ProfileNameHasInvalidChars);
				});

				Assert.True(stayedOpen, "closed");
				Assert.True(reasonShown, "no reason shown");
				Assert.Equal("ID", Settings.Default.ImagePrefix);
				Assert.Equal(ask, Settings.Default.AskBeforeSave);
			}
		}

		/// <summary>
		/// A tool added on the External tools page is kept by the tools service, in the settings
		/// and in the store.
		/// </summary>
		[Fact]
		public void AToolAddedInTheOptionsIsKept()
		{
			using (var program = Start(TestEnvironment.NewFolder()))
			{
				program.Answer<OptionsForm>(Resources.Main_MenuOptions, form =>
				{
					ShowPage(form, "ExternalToolsOptionsPage");
					RunningProgram.Find<Button>(form, "btnAdd").PerformClick();
					RunningProgram.Find<TextBox>(form, "txtTitle").Text = "Viewer";
					RunningProgram.Find<TextBox>(form, "txtCommand").Text = "/usr/bin/viewer";
					RunningProgram.Find<TextBox>(form, "txtArguments").Text = "--open $(ImageList)";
					RunningProgram.Find<TextBox>(form, "txtDirectory").Text = "/tmp";
					RunningProgram.Find<CheckBox>(form, "chkExecuteAfterProcessing").Checked = true;
					RunningProgram.Find<Button>(form, "btnOk").PerformClick();
				});

				Func<ExternalTool, string> describe = t => string.Join("|", t.Title, t.Command, t.Arguments, t.Directory, t.ExecuteAfterProcessing);
				var expected = "Viewer|/usr/bin/viewer|--open $(ImageList)|/tmp|True";
				Assert.Equal(expected, describe(Assert.Single(program.Container.Resolve<IExternalToolsService>().Tools)));
				Assert.Equal(expected, describe(Assert.Single(Settings.Default.ExternalTools)));
				Assert.Equal(expected, describe(Assert.Single(Stored.ExternalTools)));
			}
		}

		/// <summary>
		/// With several tools, an edit changes only the tool selected, also after moving between
		/// them.
		/// </summary>
		[Fact]
		public void AnEditChangesOnlyTheSelectedTool()
		{
			using (var program = Start(TestEnvironment.NewFolder(), s => s.ExternalTools = new[]
			{
				new ExternalTool { Title = "Other", Command = "/bin/other" },
				new ExternalTool { Title = "Post", Command = "/bin/post" }
			}))
			{
				program.Answer<OptionsForm>(Resources.Main_MenuOptions, form =>
				{
					ShowPage(form, "ExternalToolsOptionsPage");
					var list = RunningProgram.Find<ListBox>(form, "lstTools");
					var command = RunningProgram.Find<TextBox>(form, "txtCommand");
					list.SelectedIndex = 0;
					list.SelectedIndex = 1;
					list.SelectedIndex = 0;
					list.SelectedIndex = 1;
					command.Text = "/bin/post2";
					form.ValidateChildren();
					list.SelectedIndex = 0;
					form.ValidateChildren();
					RunningProgram.Find<Button>(form, "btnOk").PerformClick();
				});

				Assert.Equal(new[] { "Other /bin/other", "Post /bin/post2" }, Settings.Default.ExternalTools.Select(t => t.Title + " " + t.Command));
			}
		}

		/// <summary>
		/// Reset puts the shown page back to its defaults: on the Updates page, the period and no
		/// server.
		/// </summary>
		[Fact]
		public void ResetPutsThePageBackToItsDefaults()
		{
			UpdaterService.Period = UpdatePeriod.Weekly;
			UpdaterService.ServerAddress = "http://localhost/updates";
			using (var program = Start(TestEnvironment.NewFolder()))
			{
				program.Answer<OptionsForm>(Resources.Main_MenuOptions, form =>
				{
					form.Controls.OfType<ListBox>().Single().SelectedItem = "Updates";
					form.Controls.OfType<Button>().Single(b => b.Text == Resources.Option_Reset).PerformClick();
					RunningProgram.Find<Button>(form, "btnOk").PerformClick();
				});

				Assert.Equal(UpdaterService.DefaultPeriod, UpdaterService.Period);
				Assert.Equal("", UpdaterService.ServerAddress);
			}
		}

		/// <summary>
		/// After a capture the tool marked to run after processing, and not another, is started
		/// in its own folder with the saved file's full path for $(ImageList), quoted as one
		/// argument, also when the image folder is relative.
		/// </summary>
		[Fact]
		public void TheToolMarkedForAfterProcessingGetsTheSavedFile()
		{
			var current = Environment.CurrentDirectory;
			Environment.CurrentDirectory = TestEnvironment.NewFolder();
			var images = Path.GetFullPath("my images");
			var output = Path.Combine(TestEnvironment.NewFolder(), "list.txt");
			var list = "-c 'ls $(ImageList) > \"" + output + "\"'";
			try
			{
				using (var program = Start("my images", s => s.ExternalTools = new[]
				{
					new ExternalTool { Title = "Other", Command = "/bin/sh", Arguments = "-c 'echo other > \"" + output + "\"'" },
					new ExternalTool { Title = "List", Command = "/bin/sh", Arguments = list, Directory = TestEnvironment.NewFolder(), ExecuteAfterProcessing = true }
				}))
				{
					program.Click(Resources.Main_CaptureToFile);

					Assert.True(RunningProgram.WaitFor(() => File.Exists(output) && File.ReadAllText(output).EndsWith("\n")), "not run");
					Assert.Equal(new[] { Path.Combine(images, "ID0005.png") }, File.ReadAllLines(output));
					Assert.Empty(program.Messages.Shown);
				}
			}
			finally
			{
				Environment.CurrentDirectory = current;
			}
		}

		/// <summary>
		/// A tool that cannot be started is reported by its title; the picture is saved all the same.
		/// </summary>
		[Fact]
		public void AToolThatCannotStartIsReported()
		{
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images, s => s.ExternalTools = new[]
			{
				new ExternalTool { Title = "Missing", Command = "/no/such/tool", Arguments = "$(ImageList)", ExecuteAfterProcessing = true }
			}))
			{
				program.Click(Resources.Main_CaptureToFile);

				Assert.True(File.Exists(Path.Combine(images, "ID0005.png")));
				Assert.True(RunningProgram.WaitFor(() => program.Messages.Shown.ToArray().Any(m => m.StartsWith("Missing: "))), string.Join("; ", program.Messages.Shown));
			}
		}
	}
}
