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
	/// <summary>
	/// Headless capture flow: connect to the source, wait for the preview, capture once, then
	/// return.
	/// </summary>
	[ServiceMeta(RegisterSelf = true)]
	public class ConsoleApplication : IService
	{
		private CommandLineParameters parameters;
		protected IImageSourceConnector imageSourceConnector;
		private readonly EventWaitHandle previewStarted = new AutoResetEvent(false);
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
			// Emits once capturing turns from true to false; DistinctUntilChanged stops repeated
			// false values from firing again.
			this.captureCompleted = isCapturing.DistinctUntilChanged().Where(x => !x).Select(_ => Unit.Default);
		}

		public void Run(CommandLineParameters parameters)
		{
			this.parameters = parameters;
			ApplySettings();
			StartApplication();
		}

		private void ApplySettings()
		{
			// An empty profile leaves the current settings untouched.
			if (!parameters.Profile.IsNullOrEmpty())
				ProfilesService.Apply(parameters.Profile);
		}

		private void StartApplication()
		{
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
			CreateSourceConnector();
			// Handlers are subscribed before Initialize so events raised during initialization are
			// not missed.
			ApplicationController.CaptureCompleted.Subscribe(OnCaptureCompleted);
			ApplicationController.PreviewStarted.Subscribe(_ => PreviewStarted());
			ApplicationController.Initialize();
		}

		protected virtual void Start()
		{
			ConnectToSource();
		}

		protected virtual void Started()
		{
			var PreviewTimeout = TimeSpan.FromSeconds(5);
			// Waits up to 5 seconds for the preview, then blocks until a capture ends.
			var previewStartedResult = previewStarted.WaitOne(PreviewTimeout);
			if (previewStartedResult)
				captureCompleted.First();
			else
				Log.Warn("Failed to start preview. Exiting.");
		}

		#region Events

		private void CreateSourceConnector()
		{
			imageSourceConnector = ImageSourceConnectorFactory.Invoke(true, parameters.Source);
			var src = parameters.Source.IsNullOrEmpty() ? "current source" : parameters.Source;
			Log.InfoFormat("Capturing from {0}", src);
		}

		private void PreviewStarted()
		{
			previewStarted.Set();
			// Capture starts as soon as the preview runs, on the thread that raised the event.
			CaptureInCurrentMode();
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
			var indicatorsEnabled = true;
			try
			{
				OnCaptureBefore();
				// If the controller returns false, completion is expected to come from
				// CaptureCompleted instead.
				indicatorsEnabled = ApplicationController.CaptureImage(destination);
			}
			finally
			{
				// An exception leaves indicatorsEnabled true, so capturing is still reset to
				// false.
				if (indicatorsEnabled)
					OnCaptureAfter();
			}
		}

		protected void OnCaptureCompleted(CaptureResult result)
		{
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
