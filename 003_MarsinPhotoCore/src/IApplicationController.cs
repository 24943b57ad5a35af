/*
 * Central camera controller: connect a camera, initialize and stop, capture to a destination,
 * rotate, and pause or resume. Results arrive as observables for preview frames, preview start,
 * capture completion, connection state, reconnect and capture requests, and captured images.
 */
using System;
using System.Drawing;
using System.Reactive;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    public interface IApplicationController
    {
        void ConnectCamera(ICameraInfo cameraInfo);
        string CurrentCameraID { get; }
        bool IsCameraConnected { get; }

        Size PreviewFrameSize { get; }

        void Initialize();
        void EnableExposureControl(bool enable);
        void Stop();

        /// <summary>
        /// Returns a bool, while the CaptureResult of a capture is published separately on
        /// CaptureCompleted.
        /// </summary>
        bool CaptureImage(ICaptureDestination destination);

        IObservable<Bitmap> NextPreviewFrame { get; }
        IObservable<Unit> PreviewStarted { get; }
        IObservable<CaptureResult> CaptureCompleted { get; }
        IObservable<bool> CameraConnected { get; }
        IObservable<Unit> ReconnectRequested { get; }
        IObservable<Unit> ImageCaptureRequested { get; }
        IObservable<Bitmap> ImageCaptured { get; }

        void ApplyFaceDetectionSettings();
        void ApplyRotationSettings();
        void RotateLeft();
        void RotateRight();
        void RotationReset();

        void UpdateAeAf();

        void Pause();
        void Resume();

        void ApplyBackgroundProcessingSettings();
    }
}
