/*
 * Checks how a command line is forwarded to a running first instance. RecordingInstance is both
 * the message handler and the profiles service and logs each call it gets as a string, such as
 * "Capture cam"; the profile-management members it does not log throw. The first test uses a
 * HistoricalScheduler to show that Dispatch only queues work until the UI scheduler runs. The
 * second test starts an InphotoMessenger on a product-specific channel, then launches a copy of
 * the real program with that product name and waits for its forwarded calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Concurrency;
using System.Threading;
using Mars.Common.Profiles;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Profiles;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class CommandLineMessagingTests
	{
		/// <summary>The window side and the profiles service of a first instance, writing down what reaches them.</summary>
		private class RecordingInstance : IMessageHandler, IProfilesService
		{
			public readonly List<string> Calls = new List<string>();

			public void SetTwainMode() { Calls.Add("Twain"); }
			public void Activate() { Calls.Add("Activate"); }
			public void Capture(string source) { Calls.Add("Capture " + source); }
			public void Shutdown() { Calls.Add("Shutdown"); }
			public void SetCompactMode(bool isCompactMode) { Calls.Add("Compact " + isCompactMode); }
			public void Apply(string name) { Calls.Add("Profile " + name); }

			public void Create(string name, SettingsType[] types) { throw new NotSupportedException(); }
			public void Update(string name) { throw new NotSupportedException(); }
			public string[] Profiles => new string[0];
			public string CurrentProfile => null;
			public void ResetCurrentProfile() { throw new NotSupportedException(); }
			public IProfileInfo ProfileInfo(string name) { throw new NotSupportedException(); }
			public void Rename(string oldName, string newName) { throw new NotSupportedException(); }
			public void Delete(string name) { throw new NotSupportedException(); }
			public void Copy(string src, string dst) { throw new NotSupportedException(); }
		}

		/// <summary>
		/// The same recording object serves as both the handler and the profiles service, each
		/// behind a Lazy.
		/// </summary>
		private static CommandLineMessageDispatcher Dispatcher(RecordingInstance instance, IScheduler uiScheduler)
		{
			return new CommandLineMessageDispatcher(
				new Lazy<IMessageHandler>(() => instance),
				new Lazy<IProfilesService>(() => instance),
				new Lazy<IScheduler>(() => uiScheduler));
		}

		/// <summary>The dispatcher's rules are in DispatcherTests; here, that it acts only on the UI scheduler.</summary>
		[Fact]
		public void AForwardedCommandLineActsOnlyWhenTheUiSchedulerRuns()
		{
			var instance = new RecordingInstance();
			// A HistoricalScheduler queues scheduled work until Start is called, so the empty list
			// before Start shows that nothing ran on the calling thread.
			var uiScheduler = new HistoricalScheduler();

			Dispatcher(instance, uiScheduler).Dispatch(new CommandLineMessage { CmdLine = new CommandLineParameters { WindowMode = WindowMode.Compact, Shutdown = true } });
			Assert.Empty(instance.Calls);
			uiScheduler.Start();

			// The compact-mode call comes before Shutdown; WindowMode.Compact is logged as
			// "Compact True".
			Assert.Equal(new[] { "Compact True", "Shutdown" }, instance.Calls);
		}

		/// <summary>
		/// A first instance's messenger runs here under a product name of its own; the real program,
		/// copied beside a CustomizedStrings.txt with that name, is started as the second instance.
		/// </summary>
		[Fact]
		public void ASecondStartHandsItsCommandLineToTheFirstAndExits()
		{
			// The product name is "MsgTest" plus the first 8 hex characters of a GUID, so separate
			// runs use separate channels.
			string product = "MsgTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
			var instance = new RecordingInstance();
			// The channel name joins "idphotocapture-" with the lower-cased product name that is
			// written beside the copied program. The ImmediateScheduler runs the handler as soon
			// as a message arrives.
			var messenger = new InphotoMessenger("idphotocapture-" + product.ToLower(), false,
				Dispatcher(instance, ImmediateScheduler.Instance), new LogMessageHandler());
			messenger.Start();
			try
			{
				string exe = CopyProgram(product);
				var start = new ProcessStartInfo("mono", "\"" + exe + "\" /Profile=Studio /Shutdown")
				{
					UseShellExecute = false,
					WorkingDirectory = Path.GetDirectoryName(exe),
				};
				// A free loopback port is handed over through MARS_HTTP_PORT.
				start.EnvironmentVariables["MARS_HTTP_PORT"] = FreePort().ToString();
				using (var second = Process.Start(start))
				{
					bool exited = second.WaitForExit(60000);
					if (!exited)
						second.Kill();
					Assert.True(exited, "the second start did not exit");
				}

				// The channel releases the sender before its handler runs.
				SpinWait.SpinUntil(() => instance.Calls.Count >= 2, 5000);
				// The profile is applied before the shutdown.
				Assert.Equal(new[] { "Profile Studio", "Shutdown" }, instance.Calls);
			}
			finally
			{
				messenger.Stop();
			}
		}

		/// <summary>
		/// Copies the whole build output except files whose names start with MarsinPhoto.Tests
		/// (ordinal comparison), and writes the product name, followed by a newline, into
		/// CustomizedStrings.txt.
		/// </summary>
		private static string CopyProgram(string product)
		{
			string folder = TestEnvironment.NewFolder();
			foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory)
				.Where(f => !Path.GetFileName(f).StartsWith("MarsinPhoto.Tests", StringComparison.Ordinal)))
			{
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			File.WriteAllText(Path.Combine(folder, "CustomizedStrings.txt"), "ProductName=" + product + Environment.NewLine);
			return Path.Combine(folder, "MarsinPhotoWdm.exe");
		}

		private static int FreePort()
		{
			// Port 0 lets the system pick a free port. The listener is stopped at once so that the
			// port can be handed on.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
