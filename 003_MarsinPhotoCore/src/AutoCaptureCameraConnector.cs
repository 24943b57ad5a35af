/*
 * Connects to a camera without asking the user, for auto-capture runs. With a single camera that
 * camera is used. With several, the camera whose ID matches the given source is chosen, or the one
 * matching the saved camera name when no source was passed. When nothing can be connected, the
 * error is logged, shown through the messaging service, and the application exits. Dependencies
 * arrive through the settable properties, which CameraConnectorFactory fills.
 */
using System;
using System.Linq;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    public class AutoCaptureCameraConnector : IImageSourceConnector
    {
        private readonly string source;

        public IApplicationController ApplicationController { get; set; }
        public ICameraList CameraList { get; set; }
        public IMessagingService MessagingService { get; set; }
        public IApplicationStateManager Application { get; set; }

        public AutoCaptureCameraConnector(string source)
        {
            this.source = source;
        }

        public void Connect()
        {
            var foundCameras = CameraList.Get();
            if (foundCameras.Count == 0)
            {
                NoCamerasError();
                return;               
            }
            
            ICameraInfo cameraInfo = null;
            // The ID match runs only when several cameras exist; with exactly one camera the
            // source is ignored.
            if (foundCameras.Count > 1)
            {
                string currentID = DecodeString(source ?? Settings.Default.CameraName);
                cameraInfo = foundCameras.FirstOrDefault(ci => ci.ID == currentID);

                // This is an error only when source is non-empty. With a null or empty source, a
                // failed match falls back to the first camera.
                if (cameraInfo == null && !source.IsNullOrEmpty())
                {
                    CameraNotFoundError(source);
                    return;
                }
            }
             
            ConnectToCamera(cameraInfo ?? foundCameras.First());                
        }

        private static string DecodeString(string s)
        {
            return s.Contains(@"\u0026") ? s.Replace(@"\u0026", "&").Replace(@"\\", @"\") : s;
        }

        public void Reconnect()
        {
            //NoOp
        }

        private void NoCamerasError()
        {
            Common.Logging.Log.Error("No connected camera found");
            MessagingService.Error(Resources.Status_NoCamera);
            Application.Exit();
        }

        private void CameraNotFoundError(string cameraName)
        {
            Common.Logging.Log.ErrorFormat("Camera is not connected: {0}", cameraName);
            MessagingService.Error(Resources.Status_NoCamera);
            Application.Exit();
        }

        private void ConnectToCamera(ICameraInfo camera)
        {
            ApplicationController.ConnectCamera(camera);
        }
    }
}
