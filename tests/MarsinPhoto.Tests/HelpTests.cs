using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mars.Common;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// Help menu commands: the update check against a local update description, and the error
	/// report.
	/// </summary>
	public class HelpTests
	{
		/// <summary>
		/// A checker whose local update file names a description in a folder set as the update
		/// server, holding this version.
		/// </summary>
		private static UpdaterService Updater(RunningProgram.RecordingMessages messages, string available)
		{
			var server = TestEnvironment.NewFolder();
			File.WriteAllText(Path.Combine(server, "desc.xml"), "<Update><Version>" + available + "</Version><Url>http://localhost/get</Url></Update>");
			var local = Path.Combine(server, UpdaterService.LocalFileName);
			File.WriteAllText(local, "<Update><Description>desc.xml</Description></Update>");
			UpdaterService.ServerAddress = server;
			UpdaterService.LastCheck = null;
			return new UpdaterService(messages) { LocalFile = local, CurrentVersion = new Version(2, 1, 0) };
		}

		[Theory]
		[InlineData("2.2.0", "New version available: 2.2.0\nhttp://localhost/get")]
		[InlineData("2.1.0", "You have the latest version")]
		[InlineData("2.0.5", "You have the latest version")]
		public void CheckForUpdatesSaysWhetherTheDescribedVersionIsNewer(string available, string said)
		{
			var messages = new RunningProgram.RecordingMessages();
			Updater(messages, available).CheckUpdate(false);

			Assert.StartsWith(said.Replace("\n", Environment.NewLine), Assert.Single(messages.Shown));
		}

		[Fact]
		public void CheckForUpdatesWithoutTheLocalFileSaysSo()
		{
			var messages = new RunningProgram.RecordingMessages();
			var updater = Updater(messages, "3.0.0");
			updater.LocalFile = Path.Combine(TestEnvironment.NewFolder(), UpdaterService.LocalFileName);
			updater.CheckUpdate(false);

			Assert.Equal(new[] { Resources.UpdateLocalXmlFileNotFound }, messages.Shown);
		}

		/// <summary>
		/// The check after start runs once per period and speaks only of a new version.
		/// </summary>
		[Fact]
		public void TheAutomaticCheckRunsOncePerPeriodAndTellsOnlyOfANewVersion()
		{
			var messages = new RunningProgram.RecordingMessages();
			var updater = Updater(messages, "2.1.0");
			var now = new DateTime(2026, 3, 1);
			updater.Now = () => now;
			UpdaterService.Period = UpdatePeriod.Weekly;
			try
			{
				updater.CheckUpdate(true);
				Assert.Empty(messages.Shown);
				Assert.Equal(now, UpdaterService.LastCheck);

				updater.CurrentVersion = new Version(1, 0);
				now = now.AddDays(6);
				updater.CheckUpdate(true);
				Assert.Empty(messages.Shown);

				now = now.AddDays(1);
				updater.CheckUpdate(true);
				Assert.StartsWith(Resources.UpdatePresents, Assert.Single(messages.Shown));
			}
			finally
			{
				UpdaterService.Period = UpdaterService.DefaultPeriod;
			}
		}

		[Theory]
		[InlineData(0, null, false)]
		[InlineData(1, null, true)]
		[InlineData(2, "2026-02-01", false)]
		[InlineData(2, "2026-01-28", true)]
		public void TheCheckIsDueOncePerPeriod(int period, string lastCheck, bool due)
		{
			var last = lastCheck == null ? (DateTime?)null : DateTime.Parse(lastCheck);
			Assert.Equal(due, UpdaterService.IsDue((UpdatePeriod)period, last, new DateTime(2026, 2, 28)));
		}

		/// <summary>
		/// Help opens the help file beside the program with the desktop's opener (one that records
		/// what it is given here); without the file it says so.
		/// </summary>
		[Fact]
		public void HelpOpensTheHelpFileWithTheOpenerElseSaysItIsMissing()
		{
			var folder = TestEnvironment.NewFolder();
			var opened = Path.Combine(folder, "opened");
			var opener = Path.Combine(folder, "xdg-open");
			File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
			Process.Start("chmod", "+x \"" + opener + "\"").WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "inPhoto.pdf");
			var help = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppInfo.Name + ".pdf");
			var kept = Path.Combine(folder, "help.pdf");
			File.Copy(shipped, kept);
			Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
			try
			{
				File.Delete(help);
				var messages = new RunningProgram.RecordingMessages();
				new HelpService(messages).ShowHelpContent();
				Assert.Equal(new[] { Resources.Main_HelpFileNotFound }, messages.Shown);

				File.Copy(kept, help);
				new HelpService(messages).ShowHelpContent();
				Assert.True(RunningProgram.WaitFor(() => File.Exists(opened) && File.ReadAllText(opened).EndsWith("\n")), "not opened");
				Assert.Equal(help, File.ReadAllText(opened).Trim());
				Assert.Single(messages.Shown);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				if (help != shipped)
					File.Delete(help);
				if (!File.Exists(shipped))
					File.Copy(kept, shipped);
			}
		}

		/// <summary>
		/// Help > Send error report writes the report with the program's log and the system facts
		/// and says where it is.
		/// </summary>
		[Fact]
		public void SendErrorReportHoldsTheLogAndSaysWhereItWent()
		{
			using (var program = new RunningProgram(RunningProgram.CameraFolder()))
			{
				// The main log as the bootstrapper starts it, with a line of this test.
				Log.Init("MainLog");
				var line = "Error report test " + Guid.NewGuid();
				Log.Info(line);
				program.Click(Resources.Main_SendErrorReport);

				var said = Assert.Single(program.Messages.Shown).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
				var report = File.ReadAllText(said.Last());
				Assert.Contains("[SystemInfo.txt]", report);
				Assert.Contains("Serial number:", report);
				Assert.Contains("[MainLog.log]", report);
				Assert.Contains(line, report);
			}
		}
	}
}
