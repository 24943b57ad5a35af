/*
 * Builds a fixed-size camera picker dialog in code, with a list box and OK and Cancel buttons.
 * SetCameras fills the list and selects an entry, and that selection enables OK through the
 * selection handler. When shown modally, OK or a double click on an item closes it with OK, and
 * SelectedCameraInfo then gives the chosen camera.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Controls
{
    /// <summary>
    /// Lists the cameras by name with the current one selected; OK or a double click picks the
    /// selected camera.
    /// </summary>
    public class CameraSelectForm : Form
    {
        private readonly ListBox cameraList;
        private readonly Button ok;

        public CameraSelectForm()
        {
            cameraList = new ListBox
            {
                Location = new Point(12, 12),
                Size = new Size(296, 121),
                IntegralHeight = false
            };
            // OK starts disabled, so the dialog cannot return OK before an item is selected.
            ok = new Button
            {
                Text = Resources.Common_OK,
                DialogResult = DialogResult.OK,
                Location = new Point(152, 145),
                Size = new Size(75, 25),
                Enabled = false
            };
            var cancel = new Button
            {
                Text = Resources.Common_Cancel,
                DialogResult = DialogResult.Cancel,
                Location = new Point(233, 145),
                Size = new Size(75, 25)
            };
            // Keeps OK enabled exactly while an item is selected; this also fires when SetCameras
            // sets SelectedIndex.
            cameraList.SelectedIndexChanged += (s, e) => ok.Enabled = cameraList.SelectedItem != null;
            cameraList.DoubleClick += (s, e) =>
            {
                // A double click with no item selected is ignored, so OK is never returned without
                // a camera.
                if (cameraList.SelectedItem == null)
                    return;
                DialogResult = DialogResult.OK;
            };

            // Reuses the menu caption without its trailing dots, so a caption ending in "..."
            // loses them.
            Text = Resources.Main_MenuSelectCamera.TrimEnd('.');
            ClientSize = new Size(320, 182);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { cameraList, ok, cancel });
        }

        /// <summary>
        /// The camera with currentId is selected; with no such camera, the first one is.
        /// </summary>
        public void SetCameras(IEnumerable<ICameraInfo> cameras, string currentId)
        {
            cameraList.Items.Clear();
            // The items are the camera objects themselves, so the list shows each one's ToString
            // and SelectedItem casts back.
            cameraList.Items.AddRange(cameras.Cast<object>().ToArray());
            // With no cameras, nothing is selected and OK stays disabled.
            if (cameraList.Items.Count == 0)
                return;

            var current = cameraList.Items.Cast<ICameraInfo>().FirstOrDefault(ci => ci.ID == currentId);
            // IDs are matched with ordinal string equality. With IDs a, b and c, currentId "b"
            // selects index 1, while a null or unknown id selects index 0.
            cameraList.SelectedIndex = current != null ? cameraList.Items.IndexOf(current) : 0;
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public ICameraInfo SelectedCameraInfo
        {
            get { return cameraList.SelectedItem as ICameraInfo; }
        }
    }
}
