/*
 * An options page built entirely in code that edits the static UpdaterService properties rather
 * than Settings.Default. The period combo box holds one item per UpdatePeriod value in enum order,
 * so loading casts the period to an index and saving casts the index back. The server address is
 * trimmed on save. Reset restores UpdaterService.DefaultPeriod and an empty address.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Options;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Options.Pages
{
    /// <summary>
    /// Options page for the automatic update check: its period and the update server address.
    /// </summary>
    public class UpdateOptionsPage : UserControl, IOptionPage
    {
        /// <summary>
        /// This text is also the Caption shown in the dialog's page list.
        /// </summary>
        private readonly Label lblCaption = new Label { Text = "Updates", Bounds = new Rectangle(8, 8, 380, 20) };
        private readonly ComboBox cmbPeriod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(160, 38, 140, 21) };
        private readonly TextBox txtServer = new TextBox { Bounds = new Rectangle(160, 70, 228, 20) };

        public UpdateOptionsPage()
        {
            // Bold copy of the page's own font, used for the heading.
            lblCaption.Font = new Font(Font, FontStyle.Bold);
            // Items follow the order of UpdatePeriod, so the index is the value.
            cmbPeriod.Items.AddRange(new object[] { Resources.UpdatePeriodNone, Resources.UpdatePeriodWeekly, Resources.UpdatePeriodMonthly });
            Controls.AddRange(new Control[]
            {
                lblCaption,
                new Label { Text = Resources.Main_CheckForUpdates.TrimEnd('.'), Bounds = new Rectangle(8, 41, 150, 20) },
                cmbPeriod,
                new Label { Text = "Update server:", Bounds = new Rectangle(8, 73, 150, 20) },
                txtServer
            });
            Size = new Size(400, 110);
        }

        public string Caption => lblCaption.Text;

        public Control Control => this;

        public int Index => 90;

        public string ErrorText => string.Empty;

        public string ApplyAfterRestartText => string.Empty;

        public void LoadFromSettings()
        {
            // Works only while the item order matches the enum's numeric values; an extra item or
            // a reordering would shift every saved period.
            cmbPeriod.SelectedIndex = (int)UpdaterService.Period;
            txtServer.Text = UpdaterService.ServerAddress;
        }

        public void SaveToSettings()
        {
            UpdaterService.Period = (UpdatePeriod)cmbPeriod.SelectedIndex;
            // Trim turns a whitespace-only entry into an empty address.
            UpdaterService.ServerAddress = txtServer.Text.Trim();
        }

        public void Reset()
        {
            cmbPeriod.SelectedIndex = (int)UpdaterService.DefaultPeriod;
            // The period goes back to DefaultPeriod rather than to a fixed item index.
            txtServer.Text = string.Empty;
        }
    }
}
