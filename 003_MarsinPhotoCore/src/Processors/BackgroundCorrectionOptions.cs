/*
 * Opens a modeless options form bound to the background-correction default settings and owned by
 * the main form. The given callback runs each time the user applies or confirms changes.
 */
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Processors
{
    public class BackgroundCorrectionOptions : IBackgroundCorrectionOptions, IService
    {
        private readonly IWin32Window owner;

        public BackgroundCorrectionOptions(UI.IMainForm owner)
        {
            // Null when the main form is not an IWin32Window.
            this.owner = owner as IWin32Window;
        }

        public void Show(System.Action applySettings)
        {
            var form = new BackgroundCorrectionOptionsForm(BackgroundCorrection.Properties.Settings.Default);
            form.SettingsChanged += applySettings ;
            
            form.Show(owner);
        }
    }
}
