/*
 * Connects to a camera in the interactive application and lets the user pick one from a dialog.
 * Connect and Reconnect share one path: with no cameras the UI is only refreshed, a single camera
 * is connected directly, and with several the saved camera name is matched by ID. The two differ
 * only when that match fails: Connect falls back to the first camera, while Reconnect opens the
 * selection dialog.
 */
using System;
using System.Linq;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core
{
    public class CameraConnector : IImageSourceConnector, ICameraSelector, IService
    {
        public ICameraList CameraList { get; set; }
        public IApplicationController ApplicationController { get; set; }
        public Lazy<IUIUpdater> UIUpdater { get; set; }

        public void Connect()
        {
            Connect(false);
        }

        public void Reconnect()
        {
            Connect(true);            
        }

        private void Connect(bool reconnect)
        {
            var foundCameras = CameraList.Get();
            // Unlike auto-capture mode there is no error and no exit here; the interface is only
            // updated.
            if (foundCameras.Count == 0)
            {
                UIUpdater.Value.UpdateInterface();
                return;                       
            }
            
            ICameraInfo cameraInfo = null;            
            if (foundCameras.Count > 1)
            {
                string currentID = Properties.Settings.Default.CameraName;
                cameraInfo = foundCameras.FirstOrDefault(ci => ci.ID == currentID);

                if (cameraInfo == null && reconnect)
                {
                    SelectCamera();
                    return; 
                }
            }

            ConnectToCamera(cameraInfo ?? foundCameras.First());
        }

        private void ConnectToCamera(ICameraInfo camera)
        {
            ApplicationController.ConnectCamera(camera);
        }

        /// <summary>
        /// Cancelling the dialog or confirming with no selection leaves the current connection
        /// unchanged. The dialog is disposed before connecting.
        /// </summary>
        public void SelectCamera()
        {
            ICameraInfo ci;
            using (var cameraSelectForm = new CameraSelectForm())
            {
                cameraSelectForm.SetCameras(CameraList.Get(), ApplicationController.CurrentCameraID);
                if (cameraSelectForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                ci = cameraSelectForm.SelectedCameraInfo;
            }

            if (ci == null)
            {
                return;
            }
                        
            ApplicationController.ConnectCamera(ci);
        }
    }
}
