using System;
using System.Drawing;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Shows the live view in a PreviewWindowForm owned by the main window. IsVisible tells
    /// whether the window is open: hiding it while the main window is hidden or minimised only
    /// hides it along with the main window and leaves it open, so the presenter keeps the saved
    /// choice and shows it again on restore. Closing it with its own close button closes it.
    /// </summary>
    internal class PreviewWindow : IPreviewWindow, IService
    {
        private readonly Lazy<IMainForm> mainForm;
        private readonly BehaviorSubject<bool> isVisible = new BehaviorSubject<bool>(false);
        private PreviewWindowForm form;

        public PreviewWindow(Lazy<IMainForm> mainForm)
        {
            this.mainForm = mainForm;
        }

        public IObservable<bool> IsVisible
        {
            get { return isVisible.DistinctUntilChanged(); }
        }

        public void SetVisible(bool visible)
        {
            if (visible)
            {
                if (form == null)
                    form = CreateForm();
                if (!form.Visible)
                    form.Show((Form)mainForm.Value);
            }
            else if (form != null)
            {
                form.Hide();
                // The next showing starts with the next frame, not with a stale one.
                form.UpdatePreview(null);
            }

            if (visible || IsMainFormShown)
                isVisible.OnNext(visible);
        }

        public void ShowImage(Bitmap frame)
        {
            if (form != null && form.Visible)
                form.UpdatePreview(frame);
        }

        private bool IsMainFormShown
        {
            get { return mainForm.Value.Visible && mainForm.Value.WindowState != FormWindowState.Minimized; }
        }

        private PreviewWindowForm CreateForm()
        {
            var newForm = new PreviewWindowForm();
            // Closed with the main window, so that it stores its place.
            FormClosedEventHandler closeWithMainForm = (s, e) => newForm.Close();
            mainForm.Value.FormClosed += closeWithMainForm;
            newForm.FormClosed += (s, e) =>
            {
                mainForm.Value.FormClosed -= closeWithMainForm;
                form = null;
                // Only the user closing the window closes it for good; the window going away with
                // the main window at exit leaves the choice as it was.
                if (e.CloseReason == CloseReason.UserClosing)
                    isVisible.OnNext(false);
            };
            return newForm;
        }
    }
}
