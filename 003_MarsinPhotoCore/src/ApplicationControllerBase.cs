using System;
using System.Drawing;
using System.IO;
using System.Reactive;
using System.Reactive.Subjects;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
	/// <summary>
	/// Device-independent part of the controller: the worker with its processor chain and the
	/// streams the presenter listens to. Subclasses drive the device and call the On... methods.
	/// </summary>
	public abstract class ApplicationControllerBase : IApplicationController
	{
		protected Worker worker;

		protected readonly StillPreviewProcessor stillPreviewProcessor = new StillPreviewProcessor();
		protected readonly RotateProcessor rotateProcessor = new RotateProcessor();
		protected readonly FaceDetectionProcessor faceDetectionProcessor = new FaceDetectionProcessor();
		protected readonly BackgroundCorrectionProcessor backgroundCorrectionProcessor = new BackgroundCorrectionProcessor();
		protected readonly PreviewResizingProcessor previewResizingProcessor = new PreviewResizingProcessor();
		protected readonly FaceDrawingProcessor faceDrawingProcessor = new FaceDrawingProcessor();
		protected readonly ExposureControlProcessor exposureControlProcessor = new ExposureControlProcessor { IsEnabled = false };
		protected readonly DemoTextProcessor demoTextProcessor = new DemoTextProcessor { Text = TxtRes.DemoText };

		private readonly Subject<Bitmap> nextPreviewFrame = new Subject<Bitmap>();
		private readonly Subject<Unit> previewStarted = new Subject<Unit>();
		private readonly Subject<CaptureResult> captureCompleted = new Subject<CaptureResult>();
		private readonly Subject<bool> cameraConnected = new Subject<bool>();
		private readonly Subject<Unit> reconnectRequested = new Subject<Unit>();
		private readonly Subject<Unit> imageCaptureRequested = new Subject<Unit>();
		private readonly Subject<Bitmap> imageCaptured = new Subject<Bitmap>();

		public IStatusService StatusService { get; set; }
		public Func<IImageProcessorService> ImageProcessorService { get; set; }

		public abstract string CurrentCameraID { get; }
		public abstract bool IsCameraConnected { get; }
		public Size PreviewFrameSize { get; protected set; }

		public IObservable<Bitmap> NextPreviewFrame => nextPreviewFrame;
		public IObservable<Unit> PreviewStarted => previewStarted;
		public IObservable<CaptureResult> CaptureCompleted => captureCompleted;
		public IObservable<bool> CameraConnected => cameraConnected;
		public IObservable<Unit> ReconnectRequested => reconnectRequested;
		public IObservable<Unit> ImageCaptureRequested => imageCaptureRequested;
		public IObservable<Bitmap> ImageCaptured => imageCaptured;

		/// <summary>
		/// Builds the chain in the order a frame goes through it: the still picture replaces the
		/// frame, then it is turned, searched for a face, corrected, shrunk for the live view, and
		/// the marks are drawn on the shrunk preview.
		/// </summary>
		public virtual void Initialize()
		{
			rotateProcessor.Mode = ProcessorMode.Preview | ProcessorMode.Capturing;
			demoTextProcessor.Mode = ProcessorMode.Preview | ProcessorMode.CapturingPostProcess;

			worker.AddProcessor(stillPreviewProcessor);
			worker.AddProcessor(rotateProcessor);
			worker.AddProcessor(faceDetectionProcessor);
			worker.AddProcessor(backgroundCorrectionProcessor);
			worker.AddProcessor(previewResizingProcessor);
			worker.AddProcessor(faceDrawingProcessor);
			worker.AddProcessor(exposureControlProcessor);
			if (ProtectionStatus.DemoMode)
				worker.AddProcessor(demoTextProcessor);

			worker.NextFrame += OnNextPreviewFrame;

			ApplyFaceDetectionSettings();
			ApplyRotationSettings();
			ApplyBackgroundCorrection();
		}

		public abstract void ConnectCamera(ICameraInfo cameraInfo);
		public abstract bool CaptureImage(ICaptureDestination destination);
		public abstract void UpdateAeAf();
		public abstract void Stop();
		public abstract void Pause();
		public abstract void Resume();

		public void EnableExposureControl(bool enable)
		{
			exposureControlProcessor.IsEnabled = enable;
		}

		public void ApplyFaceDetectionSettings()
		{
			var settings = Settings.Default;
			var tracking = settings.EnableFaceDetection && settings.EnableFaceTracking;
			worker.Synchronize(() =>
			{
				faceDetectionProcessor.ResetResult();
				faceDetectionProcessor.FaceTrackingSpeed = settings.FaceTrackingSpeed;
				faceDetectionProcessor.ImageProcessor = tracking ? ImageProcessorService() : null;
				faceDetectionProcessor.IsEnabled = tracking;
				faceDrawingProcessor.IsEnabled = faceDrawingProcessor.ShowFaceFrame = tracking;
			});
		}

		public void ApplyRotationSettings()
		{
			rotateProcessor.Rotation = Settings.Default.Rotation;
		}

		public void RotateLeft()
		{
			rotateProcessor.RotateLeft();
			SaveRotation();
		}

		public void RotateRight()
		{
			rotateProcessor.RotateRight();
			SaveRotation();
		}

		public void RotationReset()
		{
			rotateProcessor.ResetRotation();
			SaveRotation();
		}

		private void SaveRotation()
		{
			Settings.Default.Rotation = rotateProcessor.Rotation;
			Settings.Default.Save();
		}

		/// <summary>
		/// The options dialog applies through here; what it applied is kept for the next start.
		/// </summary>
		public void ApplyBackgroundProcessingSettings()
		{
			ApplyBackgroundCorrection();
			BackgroundCorrection.Properties.Settings.Default.Save();
		}

		private void ApplyBackgroundCorrection()
		{
			var settings = BackgroundCorrection.Properties.Settings.Default;
			backgroundCorrectionProcessor.DoSynchronized(() =>
			{
				backgroundCorrectionProcessor.IsEnabled = settings.Enabled;
				backgroundCorrectionProcessor.CorrectionMode = settings.Mode;
				backgroundCorrectionProcessor.CorrectionPreset = BackgroundCorrection.CorrectionPreset.FindByName(settings.Preset);
				backgroundCorrectionProcessor.Mode = settings.ProcessPreview
					? ProcessorMode.Preview | ProcessorMode.Capturing
					: ProcessorMode.Capturing;
			});
		}

		private void OnNextPreviewFrame(Bitmap frame)
		{
			nextPreviewFrame.OnNext(frame);
		}

		protected void OnCameraConnected(string cameraName)
		{
			Log.InfoFormat("Camera connected: {0}", cameraName);
			cameraConnected.OnNext(true);
			StatusService?.Update(() => Resources.Main_CameraFound);
			previewStarted.OnNext(Unit.Default);
		}

		/// <summary>
		/// The status tells why the camera went away; without a reason it says there is no camera.
		/// A reconnect is asked for when the device is expected back.
		/// </summary>
		protected void OnCameraDisconnected(bool reconnect = false, Func<string> status = null)
		{
			Log.Info("Camera disconnected");
			cameraConnected.OnNext(false);
			StatusService?.Update(status ?? (() => Resources.Status_NoCamera));
			if (reconnect)
				reconnectRequested.OnNext(Unit.Default);
		}

		protected void OnImageCaptureRequested()
		{
			imageCaptureRequested.OnNext(Unit.Default);
		}

		/// <summary>
		/// The picture is read into memory, so the file stays free for the worker to delete.
		/// </summary>
		protected void OnImageCaptured(string fileName)
		{
			using (var stream = new MemoryStream(File.ReadAllBytes(fileName)))
			using (var image = Image.FromStream(stream))
				imageCaptured.OnNext(new Bitmap(image));
		}

		protected void OnCaptureCompleted(CaptureResult result)
		{
			captureCompleted.OnNext(result);
		}
	}
}
