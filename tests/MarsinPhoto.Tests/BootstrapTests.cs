/*
 * Checks the order in which the bootstrapper's Run calls its overridable start steps, and that it
 * disposes what was registered with it. A recording subclass writes each step's name to a list and
 * makes one named step report failure. A full run is expected to end with Start and then Disposed.
 * When CheckForRunningInstance, StartIpc or PrepareForStart fails, the run is expected to end with
 * that step and then Disposed, and never to reach Start.
 */
using System;
using System.Collections.Generic;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Bootstrap;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Mars.Common.Tools;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class BootstrapTests
	{
		private class RecordingBootstrapper : BootstrapperBase
		{
			public readonly List<string> Steps = new List<string>();
			private readonly string stopAt;

			public RecordingBootstrapper(string stopAt) : base(null, new CommandLineService<CommandLineParameters>(new string[0], null), null)
			{
				this.stopAt = stopAt;
			}

			/// <summary>
			/// Returns false only for the step named stopAt, so a null stopAt lets every step pass.
			/// </summary>
			private bool Step(string name)
			{
				Steps.Add(name);
				return name != stopAt;
			}

			protected override MarsLogger StartLog()
			{
				Steps.Add("StartLog");
				// This entry in the base's disposables writes Disposed when it is disposed, which
				// lets the tests see disposal come last.
				disposables.Add(new Disposable(() => Steps.Add("Disposed")));
				Log.Init("BootstrapTestLog");
				return Log.Instance;
			}

			protected override void LogHeader() { Steps.Add("LogHeader"); }
			protected override bool CheckForRunningInstance() { return Step("CheckForRunningInstance"); }
			protected override bool StartIpc() { return Step("StartIpc"); }
			protected override bool PrepareForStart() { return Step("PrepareForStart"); }
			protected override void Start() { Steps.Add("Start"); }
		}

		[Fact]
		public void RunGoesThroughTheStepsInOrderAndDisposesAtTheEnd()
		{
			var bootstrapper = new RecordingBootstrapper(null);
			bootstrapper.Run();
			Assert.Equal(new[] { "StartLog", "LogHeader", "CheckForRunningInstance", "StartIpc", "PrepareForStart", "Start", "Disposed" }, bootstrapper.Steps);
		}

		[Theory]
		[InlineData("CheckForRunningInstance")]
		[InlineData("StartIpc")]
		[InlineData("PrepareForStart")]
		public void RunStopsAtTheFirstStepThatFails(string failing)
		{
			var bootstrapper = new RecordingBootstrapper(failing);
			bootstrapper.Run();
			// The failing step is expected just before Disposed; for StartIpc the list is
			// StartLog, LogHeader, CheckForRunningInstance, StartIpc, Disposed.
			Assert.Equal(failing, bootstrapper.Steps[bootstrapper.Steps.Count - 2]);
			Assert.Equal("Disposed", bootstrapper.Steps[bootstrapper.Steps.Count - 1]);
			Assert.DoesNotContain("Start", bootstrapper.Steps);
		}
	}
}
