/*
 * Feeds CommandLineParameters through CommandLineMessageDispatcher and compares the recorded
 * handler and profile calls, in order, with each rule row. The dispatcher runs on
 * ImmediateScheduler, so every call is recorded before Dispatch returns.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using Mars.Common.Profiles;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Profiles;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class DispatcherTests
	{
		private class RecordingHandler : IMessageHandler, IProfilesService
		{
			public readonly List<string> Calls = new List<string>();

			public void SetTwainMode() { Calls.Add("Twain"); }
			public void Activate() { Calls.Add("Activate"); }
			public void Capture(string source) { Calls.Add("Capture " + source); }
			public void Shutdown() { Calls.Add("Shutdown"); }
			public void SetCompactMode(bool isCompactMode) { Calls.Add("Compact " + isCompactMode); }
			public void Apply(string name) { Calls.Add("Profile " + name); }

			public void Create(string name, SettingsType[] types) {}
			public void Update(string name) {}
			public string[] Profiles => new string[0];
			public string CurrentProfile => null;
			public void ResetCurrentProfile() {}
			public IProfileInfo ProfileInfo(string name) { return null; }
			public void Rename(string oldName, string newName) {}
			public void Delete(string name) {}
			public void Copy(string src, string dst) {}
		}

		/// <summary>
		/// Each row pairs the parameters with the expected calls. Shutdown wins over Activate, and
		/// Activate wins over Twain. Twain alone sets TWAIN mode. A profile with WindowMode.Normal
		/// is applied before "Compact False". Capture passes its Source through.
		/// </summary>
		public static IEnumerable<object[]> Rules()
		{
			yield return new object[] { new CommandLineParameters { Activate = true, Shutdown = true }, new[] { "Shutdown" } };
			yield return new object[] { new CommandLineParameters { Activate = true, Twain = true }, new[] { "Activate" } };
			yield return new object[] { new CommandLineParameters { Twain = true }, new[] { "Twain" } };
			yield return new object[] { new CommandLineParameters { Activate = true }, new[] { "Activate" } };
			yield return new object[] { new CommandLineParameters { WindowMode = WindowMode.Normal, Profile = "Studio" }, new[] { "Profile Studio", "Compact False" } };
			yield return new object[] { new CommandLineParameters { Capture = true, Source = "cam" }, new[] { "Capture cam" } };
		}

		[Theory]
		[MemberData(nameof(Rules))]
		public void TheCommandLineReachesTheHandlerByTheDispatchRules(CommandLineParameters parameters, string[] expected)
		{
			var handler = new RecordingHandler();
			var dispatcher = new CommandLineMessageDispatcher(
				new Lazy<IMessageHandler>(() => handler), new Lazy<IProfilesService>(() => handler),
				new Lazy<IScheduler>(() => ImmediateScheduler.Instance));

			dispatcher.Dispatch(new CommandLineMessage { CmdLine = parameters });

			Assert.Equal(expected, handler.Calls);
		}
	}
}
