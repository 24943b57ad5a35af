/*
 * Parses argument arrays with CommandLineService<CommandLineParameters>. RecordingMessages keeps
 * only the warnings; its other members answer true, Nothing, or do nothing.
 */
using System.Collections.Generic;
using Mars.Common.Tools;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class CommandLineTests
	{
		private class RecordingMessages : IMessagingService
		{
			public readonly List<string> Warnings = new List<string>();

			public bool Info(string message, bool cancellable = false) { return true; }
			public void Error(string message) {}
			public void Warn(string message) { Warnings.Add(message); }
			public void Exclamation(string message) {}
			public bool QuestionDialog(string message) { return true; }
			public bool ErrorDialog(string message) { return true; }
			public bool WarnDialog(string message) { return true; }
			public Maybe<string> InputDialog(string title, string description) { return Maybe<string>.Nothing; }
			public Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value) { return Maybe<int>.Nothing; }
		}

		[Fact]
		public void SwitchesFillTheParametersWhateverTheirCase()
		{
			var messages = new RecordingMessages();
			// "/Source=cam 2" is a single array element, so its space stays in the value. Switch
			// names are written in mixed case.
			var service = new CommandLineService<CommandLineParameters>(new[] { "/profile=Studio", "/WindowMode=Compact", "/TWAIN", "/Capture", "/Source=cam 2" }, messages);

			Assert.Equal("Studio", service.Parameters.Profile);
			Assert.Equal(WindowMode.Compact, service.Parameters.WindowMode);
			Assert.True(service.Parameters.Twain);
			Assert.True(service.Parameters.Capture);
			Assert.Equal("cam 2", service.Parameters.Source);
			Assert.False(service.Parameters.Shutdown);
			// CommandLine is the arguments joined by single spaces, with their case kept as given.
			Assert.Equal("/profile=Studio /WindowMode=Compact /TWAIN /Capture /Source=cam 2", service.CommandLine);
			Assert.Empty(messages.Warnings);
		}

		[Fact]
		public void AnUnknownSwitchIsReportedAndTheDefaultsStay()
		{
			var messages = new RecordingMessages();
			var service = new CommandLineService<CommandLineParameters>(new[] { "/NoSuchSwitch=1" }, messages);

			// A single unknown switch gives exactly one InvalidCommandLine warning, and Profile
			// and WindowMode keep their defaults.
			Assert.Equal(new[] { Resources.InvalidCommandLine }, messages.Warnings);
			Assert.Null(service.Parameters.Profile);
			Assert.Equal(WindowMode.Default, service.Parameters.WindowMode);
		}
	}
}
