/*
 * Runs one unattended capture from the command line. Run applies an optional profile, builds and
 * connects the image source, waits for the first preview frame, and captures once to file or
 * TWAIN. It then waits for that capture to end and stops the controller. Capture state flows
 * through the isCapturing subject: true before a capture, and false after it, whether the
 * controller finishes at once or later through its CaptureCompleted stream. Three wait handles
 * link the controller's callbacks to the thread blocked in Started, and Exit releases either wait
 * early.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Cli
{
	[ServiceMeta(RegisterSelf = true)]
	public class ConsoleApplication : IService, IApplicationStateManager
	{
		private CommandLineParameters parameters;
		protected IImageSourceConnector imageSourceConnector;
		/// <summary>
		/// Auto-reset, so the WaitAny in Started that receives the first-frame signal also clears
		/// it.
		/// </summary>
		private readonly EventWaitHandle previewStarted = new AutoResetEvent(false);
		/// <summary>
		/// Manual-reset: once a capture ends it stays set, so the wait in Started still sees it if
		/// the capture finished before that wait began.
		/// </summary>
		private readonly EventWaitHandle captureDone = new ManualResetEvent(false);
		/// <summary>
		/// Manual-reset, so a single Exit call ends both the preview wait and the capture wait in
		/// Started.
		/// </summary>
		private readonly EventWaitHandle exitRequested = new ManualResetEvent(false);
		protected readonly Subject<bool> isCapturing = new Subject<bool>();
		private readonly IObservable<Unit> captureCompleted;

		public bool IsTwainMode { get; private set; }
		public IMessagingService MessagingService { get; set; }
		public IProfilesService ProfilesService { get; set; }
		public IApplicationController ApplicationController { get; set; }
		public Func<bool, string, IImageSourceConnector> ImageSourceConnectorFactory { get; set; }
		public FileCaptureDestination FileCaptureDestination { get; set; }
		public TwainCaptureDestination TwainCaptureDestination { get; set; }
		public ClipboardCaptureDestination ClipboardCaptureDestination { get; set; }

		public ConsoleApplication()
		{
			// DistinctUntilChanged drops repeats, so the sequence true, true, false completes
			// once. Only a change to false counts, and a first false with no true before it also
			// counts.
			this.captureCompleted = isCapturing.DistinctUntilChanged().Where(x => !x).Select(_ => Unit.Default);
			// Watched from the start, so a capture that ends before Started waits is still seen.
			captureCompleted.Subscribe(_ => captureDone.Set());
		}

		public void Run(CommandLineParameters parameters)
		{
			this.parameters = parameters;
			ApplySettings();
			StartApplication();
			// The camera is let go before the program ends, not cut off mid-frame.
			ApplicationController.Stop();
		}

		private void ApplySettings()
		{
			// With no profile given, whatever settings are already in effect are kept.
			if (!parameters.Profile.IsNullOrEmpty())
				ProfilesService.Apply(parameters.Profile);
		}

		private void StartApplication()
		{
			// The caught exception type is logged and reported, and Started is skipped so nothing
			// waits for a preview that will not come. Any other exception leaves Run without
			// reaching ApplicationController.Stop.
			try
			{
				Starting();
				Start();
			}
			catch (MarsException exception)
			{
				Log.Error(exception.ToString());
				MessagingService.Error(Resources.Main_FatalError);
				return;
			}

			Started();
		}

		protected virtual void Starting()
		{
			// The connector must exist before Start calls ConnectToSource on it. The subscriptions
			// below are made before Initialize and before Start connects the source.
			CreateSourceConnector();
			ApplicationController.CaptureCompleted.Subscribe(OnCaptureCompleted);
			// The first preview frame, not the start of the preview: only then has the worker a
			// frame to capture.
			ApplicationController.NextPreviewFrame.Take(1).Subscribe(_ => previewStarted.Set());
			ApplicationController.Initialize();
		}

		protected virtual void Start()
		{
			ConnectToSource();
		}

		protected virtual void Started()
		{
			var previewTimeout = TimeSpan.FromSeconds(5);
			// Waits up to 5 seconds for the preview, captures on this thread, then blocks until the
			// capture ends; an exit request (no camera) ends either wait.
			var signalled = WaitHandle.WaitAny(new[] { previewStarted, exitRequested }, previewTimeout);
			// Index 0 is previewStarted, so a capture happens. Index 1 is an exit request, and
			// nothing is done. A timeout only logs a warning, and Run then goes on to stop the
			// controller.
			if (signalled == 0)
			{
				CaptureInCurrentMode();
				WaitHandle.WaitAny(new[] { captureDone, exitRequested });
			}
			else if (signalled == WaitHandle.WaitTimeout)
				Log.Warn("Failed to start preview. Exiting.");
		}

		public void Exit()
		{
			exitRequested.Set();
		}

		#region Events

		private void CreateSourceConnector()
		{
			// Source may be null or empty; the log line then names the current source instead.
			imageSourceConnector = ImageSourceConnectorFactory.Invoke(true, parameters.Source);
			var src = parameters.Source.IsNullOrEmpty() ? "current source" : parameters.Source;
			Log.InfoFormat("Capturing from {0}", src);
		}

		public void CaptureToFile()
		{
			CaptureImage(FileCaptureDestination);
		}

		public void CaptureToTwain()
		{
			CaptureImage(TwainCaptureDestination);
		}

		public void CaptureToClipboard()
		{
			CaptureImage(ClipboardCaptureDestination);
		}

		protected void CaptureInCurrentMode()
		{
			if (IsTwainMode)
				CaptureToTwain();
			else
				CaptureToFile();
		}

		protected void CaptureImage(ICaptureDestination destination)
		{
			// When the controller returns false, false is not pushed here. OnCaptureCompleted
			// pushes it when the controller reports the capture, and that ends the wait in
			// Started.
			var nothingPending = true;
			try
			{
				OnCaptureBefore();
				nothingPending = ApplicationController.CaptureImage(destination);
			}
			finally
			{
				// An exception leaves nothingPending true, so capturing is still reset to
				// false.
				if (nothingPending)
					OnCaptureAfter();
			}
		}

		protected void OnCaptureCompleted(CaptureResult result)
		{
			// Any result other than Success prints a message but still ends the capturing state,
			// so Started does not hang on a failed capture.
			if (result != CaptureResult.Success)
				Console.WriteLine("Capture failed.");
			OnCaptureAfter();
		}

		protected void OnCaptureBefore()
		{
			isCapturing.OnNext(true);
		}

		protected void OnCaptureAfter()
		{
			isCapturing.OnNext(false);
		}

		protected void ConnectToSource()
		{
			imageSourceConnector.Connect();
		}
		#endregion
	}
}
