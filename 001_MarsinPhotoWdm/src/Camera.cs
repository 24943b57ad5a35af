/*
 * Wraps a DirectShow capture device and republishes its frames, snapshots, start and end as its
 * own events. Start applies the requested sizes, attaches handlers, starts the device and a timer
 * that checks whether the device is still present. The first frame after a start raises
 * PlayingStarted. A finish or error detaches the handlers, stops the timer and raises
 * PlayingFinished, unless the pin dialog has set restarting. Start, Stop, Close, IsRunning and the
 * timer check all lock syncRoot.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using AForge.Video;
using AForge.Video.DirectShow;
using Mars.Common;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using ReasonToFinishPlaying=AForge.Video.ReasonToFinishPlaying;
using Size = System.Drawing.Size;

namespace Mars.inPhoto.Wdm
{
	public class Camera : ICamera, IDisposable
	{
		private volatile bool disposed;
		private VideoCaptureDevice cameraDevice;

		/// <summary>
		/// Its Elapsed handler runs on a thread-pool thread. It fires every 2000 ms unless
		/// CameraCheckInterval changes that.
		/// </summary>
		private readonly Timer timer;

		private bool started;
		private bool paused;
		private bool restarting;
		private bool resolutionListLogged;

		private long frameNumber;

		public string ID { get; }
		public string DisplayName { get; }

		public Size FrameSize { get; set; }
		public bool EnableSnapshots { get; set; }
		public Size SnapshotSize { get; set; }
		/// <summary>
		/// With no device the lifted comparison of null with 0 gives false.
		/// </summary>
		public bool IsSnapshottingSupported => cameraDevice?.SnapshotCapabilities.Length > 0;

		public double CameraCheckInterval
		{
			get { return timer.Interval; }
			set { timer.Interval = value; }
		}

		public event EventHandler<inPhoto.Core.NewFrameEventArgs> NewFrame = delegate { };
		public event EventHandler<PlayingStartedEventArgs> PlayingStarted = delegate { };
		public event EventHandler<PlayingFinishedEventArgs> PlayingFinished = delegate { };
		public event EventHandler<inPhoto.Core.NewFrameEventArgs> SnapshotFrame = delegate { };

		public Camera(CameraInfo info)
		{
			timer = new Timer(2000);
			timer.Elapsed += VerifyCameraIsAlive;

			// Initialise player
			DisplayName = info.Name;
			ID = info.ID;
			cameraDevice = new VideoCaptureDevice(info.ID);
		}

		private void VerifyCameraIsAlive(object sender, ElapsedEventArgs e)
		{
			lock (syncRoot)
			{
				// An Elapsed call can still arrive after Stop, so a stopped timer means no check
				// is made.
				if (!timer.Enabled)
					return;

				// A disconnect is reported only when no frames have come and the filter can no
				// longer be created from the device's moniker.
				if (cameraDevice.FramesReceived <= 0 && !IsCameraAlive)
				{
					CameraDeviceVideoSourceError(this, new VideoSourceErrorEventArgs("Camera device is disconnected"));
				}
			}
		}

		protected bool IsCameraAlive
		{
			get
			{
				object filter = null;
				try
				{
					// Creating the filter from the moniker probes for the device. The COM object
					// is released in finally so the probe keeps no reference, and only IOException
					// counts as gone.
					filter = FilterInfo.CreateFilter(cameraDevice.Source);
				}
				catch (System.IO.IOException)
				{
					return false;
				}
				finally
				{
					if (filter != null)
						Marshal.ReleaseComObject(filter);
				}

				return true;
			}
		}

		public bool IsRunning
		{
			get
			{
				lock (syncRoot)
					return cameraDevice != null && cameraDevice.IsRunning;
			}
		}

		private void OnPlayingStarted()
		{
			started = true;

			if (cameraDevice.VideoResolution != null)
				FrameSize = cameraDevice.VideoResolution.FrameSize;

			if (cameraDevice.ProvideSnapshots && cameraDevice.SnapshotResolution != null)
				SnapshotSize = cameraDevice.SnapshotResolution.FrameSize;

			LogStarted();

			PlayingStarted(this, new PlayingStartedEventArgs());
		}

		private void CameraDeviceOnNewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
		{
			frameNumber++;

			// Frames still count and still mark the start while paused; only forwarding is
			// skipped.
			if (!started)
				OnPlayingStarted();

			if (paused)
				return;

			bool raise = true;

			// Above 640 pixels wide only every third frame is forwarded. At 1280 wide frames 3, 6
			// and 9 pass and 1, 2, 4 and 5 are dropped. frameNumber is never reset, so the pattern
			// carries on across restarts.
			if (FrameSize.Width > 640 && frameNumber % 3 != 0)
				raise = false;

			if (raise)
				NewFrame(this, new inPhoto.Core.NewFrameEventArgs {Frame = eventArgs.Frame});
		}

		private void CameraDevicePlayingFinished(object sender, ReasonToFinishPlaying reason)
		{
			OnPlayingFinished(new PlayingFinishedEventArgs());
		}

		private void CameraDeviceVideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
		{
			// The device's last error buffer is written to buffer.bin in the user data folder,
			// replacing any earlier one.
			if (cameraDevice.LastErrorBuffer != null)
				System.IO.File.WriteAllBytes(System.IO.Path.Combine(AppInfo.UserDataDir, "buffer.bin"), cameraDevice.LastErrorBuffer);

			OnPlayingFinished(new PlayingFinishedEventArgs { Error = new MarsException(eventArgs.Description, eventArgs.Error) });
		}

		private void OnPlayingFinished(PlayingFinishedEventArgs eventArgs)
		{
			// Cleared so the next frame after a restart raises PlayingStarted again.
			started = false;

			// While the pin dialog restarts the device, the end of playing is not reported and the
			// handlers and timer stay in place.
			if (restarting)
				return;

			// A stopped device is not checked again; Start starts the checks anew.
			timer.Stop();
			UnsubscribeFromCameraEvents();
			PlayingFinished(this, eventArgs);
		}

		public void Start()
		{
			lock (syncRoot)
			{
				LogStarting();

				// An empty size leaves the device's default resolution.
				if (!FrameSize.IsEmpty)
					cameraDevice.VideoResolution = cameraDevice.VideoCapabilities.FindBy(FrameSize);

				if (EnableSnapshots)
				{
					cameraDevice.ProvideSnapshots = true;
					if (!SnapshotSize.IsEmpty)
						cameraDevice.SnapshotResolution = cameraDevice.SnapshotCapabilities.FindBy(SnapshotSize);
				}

				SubscribeToCameraEvents();
				// The timer starts only after the device, so it does not check a device that has
				// not been started.
				cameraDevice.Start();
				timer.Start();
			}
		}

		private void SubscribeToCameraEvents()
		{
			cameraDevice.NewFrame += CameraDeviceOnNewFrame;
			cameraDevice.PlayingFinished += CameraDevicePlayingFinished;
			cameraDevice.VideoSourceError += CameraDeviceVideoSourceError;
			cameraDevice.SnapshotFrame += CameraDeviceSnapshotFrame;
		}

		private void CameraDeviceSnapshotFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
		{
			SnapshotFrame(this, new inPhoto.Core.NewFrameEventArgs {Frame = eventArgs.Frame});
		}

		private void LogStarting()
		{
			string enabled = EnableSnapshots ? "enabled" : "disabled";
			string supported = IsSnapshottingSupported ? "supported" : "unsupported";
			string snapshotInfo = $"Snapshots is {supported} by camera and {enabled} in app.";
			string message = FrameSize.IsEmpty 
				? $"Starting camera '{DisplayName}' with default resolution. {snapshotInfo}"
				: $"Starting camera '{DisplayName}' with resolution {FrameSize.Format(throwIfEmpty: true)}. {snapshotInfo}";
			
			Log.Info(message);
		}

		private void LogStarted()
		{
			// The lists of available resolutions are logged once per Camera, even across restarts.
			if (!resolutionListLogged)
			{
				resolutionListLogged = true;
				LogResolutionList();
			}

			if (cameraDevice.VideoResolution != null)
				Log.InfoFormat("Started with resolution: {0}, Real Bpp: {1}", cameraDevice.VideoResolution.Format(), cameraDevice.BitCount);
			else
				Log.InfoFormat("Started with unknown resolution. Real Bpp: {0}", cameraDevice.BitCount);

			if (cameraDevice.SnapshotResolution != null)
				Log.InfoFormat("Snapshot resolution: {0}, Bpp: {1}", cameraDevice.SnapshotResolution.Format(), cameraDevice.SnapshotResolution.BitCount);
			else
				Log.InfoFormat("Snapshot resolution is unknown");
		}

		private void LogResolutionList()
		{
			var resolutions = string.Join(", ", 
				cameraDevice.VideoCapabilities.Select(x => x.Format()));
			
			Log.InfoFormat("Available resolutions: [{0}]", resolutions);

			var snapshots = string.Join(", ",
				cameraDevice.SnapshotCapabilities.Select(x => x.Format()));

			Log.InfoFormat("Available snapshot resolutions: [{0}]", snapshots);
		}

		private void UnsubscribeFromCameraEvents()
		{
			cameraDevice.NewFrame -= CameraDeviceOnNewFrame;
			cameraDevice.PlayingFinished -= CameraDevicePlayingFinished;
			cameraDevice.VideoSourceError -= CameraDeviceVideoSourceError;
			cameraDevice.SnapshotFrame -= CameraDeviceSnapshotFrame;
		}

		public void Stop()
		{
			lock (syncRoot)
			{
				// The timer is stopped first so the alive check does not report the stop as a
				// disconnect.
				timer.Stop();

				if (cameraDevice == null)
					return;

				cameraDevice.SignalToStop();
				// Blocks until the device's capture thread has ended.
				cameraDevice.WaitForStop();
			}
		}

		public void Pause(bool pause)
		{
			// Only a flag read by the frame handler: the device keeps running and preview frames
			// are dropped.
			paused = pause;
		}

		public void TriggerSnapshot()
		{
			// The resulting still frame comes back through the SnapshotFrame event.
			cameraDevice.SimulateTrigger();
		}

		public void DisplayPropertyPage(IntPtr parent)
		{
			cameraDevice.DisplayPropertyPage(parent);
		}

		public void DisplayPinPropertyPage(Action<VideoCaptureDevice> action)
		{
			// The flag holds while the action runs so a device restart inside it does not raise
			// PlayingFinished. Afterwards the sizes the user chose are copied back.
			restarting = true;
			action(cameraDevice);

			if (cameraDevice.VideoResolution != null)
				FrameSize = cameraDevice.VideoResolution.FrameSize;
			if (cameraDevice.SnapshotResolution != null)
				SnapshotSize = cameraDevice.SnapshotResolution.FrameSize;

			restarting = false;
		}

		private void Close()
		{
			lock (syncRoot)
			{
				if (cameraDevice == null)
					return;

				// The lock is re-entrant, so Stop can take syncRoot again here. Once the device is
				// null, IsRunning returns false and Stop returns early.
				Stop();
				cameraDevice.Stop();
				cameraDevice = null;
			}
		}

		#region Dispose handling

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposed)
				return;

			// Only an explicit Dispose closes the device; the finalizer only sets the flag.
			if (disposing)
			{
				Close();
			}

			disposed = true;
		}

		~Camera()
		{
			Dispose(false);
		}

		#endregion

		private readonly object syncRoot = new object();
	}
}
