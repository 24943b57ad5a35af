using System.Linq;
using System.Windows.Forms;
using Autofac;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.UI.HotKeys;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The Admin menu through the presenter and the authorization service the container gives it:
	/// locked mode, its password and lock on exit.
	/// </summary>
	public class AdminTests
	{
		/// <summary>The commands the lock must grey out.</summary>
		private static readonly string[] LockedCommands =
		{
			Resources.Main_Password, Resources.Main_BlockOnExit, Resources.Main_MenuNewProfile,
			Resources.Main_MenuUpdateProfile, Resources.ProfileManager, Resources.Main_MenuOptions,
			Resources.Main_MenuProcessingSettings, Resources.Main_RotateRight, Resources.Main_RotateLeft,
			Resources.Main_ResetRotation, Resources.Main_MenuCameraSettings, Resources.Main_WindowMode,
			Resources.Main_CompactMode, Resources.Main_MenuBackgroundCorrectionOptions
		};

		private static bool[] Enabled(RunningProgram program, params string[] commands)
		{
			return commands.Select(c => program.OnUi(() => program.MenuItem(c).Enabled)).ToArray();
		}

		/// <summary>The lock sign in the status bar.</summary>
		private static bool LockShown(RunningProgram program)
		{
			return program.OnUi(() => program.Form.Controls.OfType<StatusStrip>().Single().Items["lblLocked"].Available);
		}

		private static void AnswerPassword(RunningProgram program, string password, bool confirm)
		{
			program.WhenOpen<FormPassword>(form =>
			{
				form.Controls.Find("txtPass", true).Single().Text = password;
				if (confirm)
					form.Controls.Find("txtConfirm", true).Single().Text = password;
				((Button)form.AcceptButton).PerformClick();
			});
		}

		[Fact]
		public void BlockingGreysOutTheSettingCommandsAndUnblockingWithoutPasswordGivesThemBack()
		{
			LockData.Password = "";
			using (var program = new RunningProgram(RunningProgram.CameraFolder("A")))
			{
				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.MenuItem(Resources.Main_RotateRight).Enabled)));
				Assert.All(Enabled(program, LockedCommands), Assert.True);

				program.Click(Resources.Main_BlockParameters);

				Assert.True(Settings.Default.LockedMode);
				Assert.All(Enabled(program, LockedCommands), Assert.False);
				// Capturing stays allowed, and the same command now unblocks.
				Assert.True(program.OnUi(() => program.MenuItem(Resources.Main_CaptureToFile).Enabled));
				Assert.True(LockShown(program));
				// Nor does the camera settings' key open them.
				program.OnUi(() => program.Container.Resolve<IHotKeyManager>().ProcessKey(Keys.F3));
				Assert.False(program.OnUi(() => program.MenuItem(Resources.Main_MenuCameraSettings).Checked));

				program.Click(Resources.Main_UnblockParameters);

				Assert.False(Settings.Default.LockedMode);
				Assert.All(Enabled(program, LockedCommands), Assert.True);
				Assert.False(LockShown(program));
			}
		}

		/// <summary>
		/// The password set through Admin > Password (typed twice) is asked for on unblocking; a
		/// wrong one is refused, and declining to try again leaves the program locked.
		/// </summary>
		[Theory]
		[InlineData("secret", false)]
		[InlineData("wrong", true)]
		public void UnblockingAsksForThePasswordSet(string typed, bool staysLocked)
		{
			LockData.Password = "";
			try
			{
				using (var program = new RunningProgram(RunningProgram.CameraFolder("A")))
				{
					AnswerPassword(program, "secret", true);
					program.Click(Resources.Main_Password);
					Assert.Equal("secret", LockData.Password);

					program.Click(Resources.Main_BlockParameters);
					program.Messages.Answer = false;
					AnswerPassword(program, typed, false);
					program.Click(Resources.Main_UnblockParameters);

					Assert.Equal(staysLocked, Settings.Default.LockedMode);
					Assert.Equal(staysLocked, program.Messages.Shown.Contains(Resources.Main_PasswordIncorrect));
					Assert.Equal(!staysLocked, program.OnUi(() => program.MenuItem(Resources.Main_MenuOptions).Enabled));
				}
			}
			finally
			{
				LockData.Password = "";
			}
		}

		[Fact]
		public void BlockOnExitMakesTheNextStartLocked()
		{
			LockData.Password = "";
			var folder = RunningProgram.CameraFolder("A");
			using (var program = new RunningProgram(folder))
			{
				program.Click(Resources.Main_BlockOnExit);
				Assert.True(program.OnUi(() => program.MenuItem(Resources.Main_BlockOnExit).Checked));
				Assert.False(Settings.Default.LockedMode);
			}

			// The next start reads what the last one saved.
			using (var program = new RunningProgram(folder, s => s.Reload()))
			{
				Assert.True(Settings.Default.LockedMode);
				Assert.Equal(Resources.Main_UnblockParameters, program.OnUi(() => program.MenuItem(Resources.Main_UnblockParameters).Text));
				Assert.False(program.OnUi(() => program.MenuItem(Resources.Main_MenuOptions).Enabled));
				Assert.True(LockShown(program));
			}
		}
	}
}
