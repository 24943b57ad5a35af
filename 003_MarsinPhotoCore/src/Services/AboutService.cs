/*
 * Opens a fixed-size modal about box. Show builds an AboutForm with the icon given at
 * construction, blocks in ShowDialog and disposes the form when it closes. The form reads the
 * product name, version and serial number once, when it is built. It exposes the three labels so
 * their text can be read.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.Common;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Protection;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Shows the product name, version and serial number ("DEMO ..." in demo mode) in a small
    /// modal window.
    /// </summary>
    internal class AboutService : IAboutService, IService
    {
        private readonly Icon icon;

        public AboutService(Icon icon)
        {
            this.icon = icon;
        }

        public void Show()
        {
            using (var form = new AboutForm(icon))
            {
                form.ShowDialog();
            }
        }

        internal class AboutForm : Form
        {
            public AboutForm(Icon icon)
            {
                Text = Resources.Main_About + " " + AppInfo.ProductName;
                Icon = icon;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = MinimizeBox = ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                ClientSize = new Size(360, 150);

                // A null icon gives an empty picture box instead of failing.
                var picture = new PictureBox { Image = icon?.ToBitmap(), SizeMode = PictureBoxSizeMode.CenterImage, Bounds = new Rectangle(12, 12, 48, 48) };
                // The bold 12-point font is built on the form's own font family.
                ProductLabel = new Label { Text = AppInfo.ProductName, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold), Bounds = new Rectangle(72, 14, 276, 24) };
                VersionLabel = new Label { Text = "Version " + UpdaterService.ProgramVersion(), Bounds = new Rectangle(72, 44, 276, 20) };
                SerialLabel = new Label { Text = TxtRes.SerialNumber + ": " + AppInfo.SerialNumber, Bounds = new Rectangle(72, 68, 276, 20) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(273, 112, 75, 26) };
                Controls.AddRange(new Control[] { picture, ProductLabel, VersionLabel, SerialLabel, ok });
                // One button serves both Enter and Escape, so either closes the dialog with
                // DialogResult.OK.
                AcceptButton = CancelButton = ok;
            }

            internal Label ProductLabel { get; }

            internal Label VersionLabel { get; }

            internal Label SerialLabel { get; }
        }
    }
}
