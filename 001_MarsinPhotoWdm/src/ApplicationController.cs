/*
 * Connects one DirectShow camera to the core capture pipeline. ConnectCamera stops any earlier
 * camera, configures the new one from stored settings and the command line, subscribes to its
 * events and starts it. Preview frames go straight to the worker, and the first one raises
 * PlayingStarted, which reports the connection and saves the sizes the device really uses. A
 * capture uses either the worker's last preview frame or a still-pin snapshot, saves it to a temp
 * file and hands it to the worker. The waitingForSnapshot flag is shared by CaptureImage and the
 * snapshot handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reactive.Linq;
using System.Threading;
using AForge.Video.DirectShow;
using Mars.Common;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Processing;
using CameraProperties = Mars.inPhoto.Wdm.Properties.Settings;
using CoreAppSettings = Mars.inPhoto.Core.Properties.Settings;

namespace Mars.inPhoto.Wdm
{
	public class ApplicationController : ApplicationControllerBase
	{
		private Camera camera;
		/// <summary>
		/// Holds 1 while CaptureImage waits for a triggered snapshot and 0 otherwise; it is changed
		/// through Interlocked because snapshot frames arrive on the device's thread.
		/// </summary>
		private int waitingForSnapshot;

		private bool WaitingForSnapshot => waitingForSnapshot == 1;

		public ApplicationController(Worker worker)
		{
			this.worker = worker;
		}

		public override void Initialize()
		{
			base.Initialize();

			rotateProcessor.Mode = ProcessorMode.Preview;
		}

		public override string CurrentCameraID => camera?.ID;
		public override bool IsCameraConnected => camera != null && camera.IsRunning;
		public ICommandLineService<CommandLineParameters> CommandLine { get; set; }

		private void DisposeCamera()
		{
			camera?.Dispose();
			camera = null;
		}

		public override void ConnectCamera(ICameraInfo cameraInfo)
		{
			// Disposes any current camera first, so only one device is open at a time.
			Stop();

			camera = new Camera((CameraInfo)cameraInfo);
			ConfigureCamera(camera);
			// Handlers are attached before Start so the first frame, which raises PlayingStarted,
			// cannot be missed.
			SubscribeToCameraEvents(camera);

			CoreAppSettings.Default.CameraName = cameraInfo.ID;

			camera.Start();
		}

		protected virtual void ConfigureCamera(Camera camera)
		{
			camera.CameraCheckInterval = CameraProperties.Default.CameraCheckInterval;
			camera.FrameSize = CameraProperties.Default.FrameSize;
			camera.SnapshotSize = CameraProperties.Default.SnapshotSize;
			camera.EnableSnapshots = !CommandLine.Parameters.DisableStillPin;
		}

		/// <summary>
		/// The returned subscriptions are not kept, so these handlers stay attached to this camera
		/// object for as long as it lives.
		/// </summary>
		protected virtual void SubscribeToCameraEvents(Camera camera)
		{
			Observable.FromEventPattern<PlayingStartedEventArgs>(
				h => camera.PlayingStarted += h, h => camera.PlayingStarted -= h)
				.Subscribe(x => CameraOnPlayingStarted());

			Observable.FromEventPattern<PlayingFinishedEventArgs>(
				h => camera.PlayingFinished += h, h => camera.PlayingFinished -= h)
				.Subscribe(x => CameraOnPlayingFinished(x.EventArgs));

			Observable.FromEventPattern<NewFrameEventArgs>(
				h => camera.NewFrame += h, h => camera.NewFrame -= h)
				.Subscribe(x => worker.CameraNextFrame(x.EventArgs.Frame));

			Observable.FromEventPattern<NewFrameEventArgs>(
				h => camera.SnapshotFrame += h, h => camera.SnapshotFrame -= h)
				.Subscribe(x => CameraSnapshotFrame(x.EventArgs.Frame));
		}

		protected void CameraOnPlayingStarted()
		{
			PreviewFrameSize = camera.FrameSize;
			worker.CameraPlayingStarted();
			OnCameraConnected(camera.DisplayName);

			// Writing the actual sizes back means the next ConnectCamera requests the same
			// resolution again.
			CameraProperties.Default.FrameSize = camera.FrameSize;
			CameraProperties.Default.SnapshotSize = camera.SnapshotSize;
		}

		protected void CameraOnPlayingFinished(PlayingFinishedEventArgs eventArgs)
		{
			// Dropping the reference makes IsCameraConnected false, CurrentCameraID null and the
			// other camera calls do nothing.
			camera = null;

			if (eventArgs.Error == null)
				OnCameraDisconnected();
			else
			{
				Log.ErrorFormat("Camera error: {0}", eventArgs.Error);
				OnCameraDisconnected(false, () => "Camera error: " + eventArgs.Error.Message);
			}
		}

		private void CameraSnapshotFrame(Bitmap frame)
		{
			// The permanent handler was attached before CaptureImage's one-shot handler, so it
			// runs first and sees the flag still at 1. A snapshot that arrives while nothing waits
			// for it is turned into a capture request instead.
			if (!WaitingForSnapshot)
				OnImageCaptureRequested();
		}

		/// <summary>
		/// Returns true when no capture happens (no camera, or no last frame on the video path) and
		/// false when one was done or is pending.
		/// </summary>
		public override bool CaptureImage(ICaptureDestination destination)
		{
			if (camera == null)
				return true;

			if (CameraProperties.Default.UseVideoForCapture || !camera.IsSnapshottingSupported)
			{
				var captured = worker.GetLastFrame()
					.Do(bitmap => CaptureImage(destination, bitmap));
				return captured.IsNothing;
			}

			// The flag is set before the device is triggered, so the snapshot cannot reach
			// CameraSnapshotFrame while the flag still reads 0.
			Interlocked.Exchange(ref waitingForSnapshot, 1);
			Observable.FromEventPattern<NewFrameEventArgs>(
				h => camera.SnapshotFrame += h, h => camera.SnapshotFrame -= h)
				.Take(1)
				.Subscribe(x =>
				{
					CaptureImage(destination, x.EventArgs.Frame);
					Interlocked.Exchange(ref waitingForSnapshot, 0);
				});

			camera.TriggerSnapshot();
			return false;
		}

		public void CaptureImage(ICaptureDestination destination, Bitmap source)
		{
			string tempFileName = IOUtils.TempFileNameForCapture();
			source.Save(tempFileName);
			// The bitmap is disposed here, so callers must not use it after this call.
			source.Dispose();

			OnImageCaptured(tempFileName);

			OnCaptureCompleted(worker.ProcessCaptured(tempFileName, destination));
		}

		public override void UpdateAeAf()
		{
		}

		public void SetLiveViewSize(Size size)
		{
			worker.Synchronize(() => { previewResizingProcessor.TargetSize = size; });
		}

		public override void Stop()
		{
			DisposeCamera();
		}

		public override void Pause()
		{
			camera?.Pause(true);
		}

		public override void Resume()
		{
			camera?.Pause(false);
		}

		public void ShowCameraSettings(IntPtr parent)
		{
			camera?.DisplayPropertyPage(parent);
		}

		public void ShowCameraFormat(Action<VideoCaptureDevice> action)
		{
			camera?.DisplayPinPropertyPage(action);
		}
	}
}
