/*
 * Builds its layout in code, sized to the largest page but at least 400 by 250 pixels, with the
 * buttons and the error line below. Choosing a caption moves that page's control into the
 * right-hand panel. OK first validates the focused control, then checks ErrorText page by page in
 * list order and stops at the first one that has an error. Otherwise it collects the restart
 * texts, saves every page and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Options;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Options
{
    /// <summary>
    /// The options dialog: the page captions on the left, the chosen page on the right. OK saves
    /// every page unless one of them has an error text, which is shown while the dialog stays
    /// open; Reset puts the shown page back to its defaults. The pages are lent to the dialog and
    /// are not disposed with it.
    /// </summary>
    internal class OptionsForm : Form
    {
        private const int ListWidth = 150;

        /// <summary>
        /// Position i in the list box always stands for pages[i], so a selected index maps straight
        /// to its page.
        /// </summary>
        private readonly IList<IOptionPage> pages;
        private readonly ListBox lstPages = new ListBox();
        private readonly Panel pnlPage = new Panel();
        private readonly Label lblError = new Label();
        private readonly Button btnReset = new Button();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        public OptionsForm(IList<IOptionPage> pages)
        {
            this.pages = pages;
            InitializeComponent();
            lstPages.Items.AddRange(pages.Select(page => (object)page.Caption).ToArray());
            if (pages.Count > 0)
            {
                // The handler was attached in InitializeComponent, so this selection already puts
                // the first page into the panel.
                lstPages.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// After OK, what the saved pages say takes effect only after a restart.
        /// </summary>
        public string[] ApplyAfterRestartTexts { get; private set; } = new string[0];

        private IOptionPage SelectedPage => lstPages.SelectedIndex >= 0 ? pages[lstPages.SelectedIndex] : null;

        private void lstPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Removes the previous page's control from the panel without disposing it, so the same
            // control can be shown again.
            pnlPage.Controls.Clear();
            var page = SelectedPage;
            if (page != null)
            {
                page.Control.Location = Point.Empty;
                pnlPage.Controls.Add(page.Control);
            }
            btnReset.Enabled = page != null;
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            SelectedPage?.Reset();
            lblError.Text = string.Empty;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Edits still sitting in a focused control reach their bindings first.
            ValidateChildren();
            var invalid = pages.FirstOrDefault(page => !string.IsNullOrEmpty(page.ErrorText));
            if (invalid != null)
            {
                // Changing the selection brings the failing page into view; its message stays in
                // lblError until Reset or the next OK.
                lstPages.SelectedIndex = pages.IndexOf(invalid);
                lblError.Text = invalid.ErrorText;
                return;
            }

            // Asked before saving, while the pages still compare with the loaded values.
            ApplyAfterRestartTexts = pages
                .Select(page => page.ApplyAfterRestartText)
                .Where(text => !string.IsNullOrEmpty(text))
                .ToArray();
            foreach (var page in pages)
            {
                page.SaveToSettings();
            }
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the shown page before base.Dispose, which disposes child controls;
                // otherwise the borrowed page would be disposed along with the form.
                pnlPage.Controls.Clear();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Example: pages of 380×200 and 300×260 give a 400×260 page area. The buttons then sit at
        /// a bottom of 276, and the client area is 574×331.
        /// </summary>
        private void InitializeComponent()
        {
            var pageSize = new Size(
                pages.Select(page => page.Control.Width).DefaultIfEmpty().Max(),
                pages.Select(page => page.Control.Height).DefaultIfEmpty().Max());
            pageSize = new Size(Math.Max(pageSize.Width, 400), Math.Max(pageSize.Height, 250));
            SuspendLayout();

            lstPages.SetBounds(8, 8, ListWidth, pageSize.Height);
            lstPages.IntegralHeight = false;
            lstPages.TabIndex = 0;
            lstPages.SelectedIndexChanged += lstPages_SelectedIndexChanged;

            pnlPage.SetBounds(ListWidth + 16, 8, pageSize.Width, pageSize.Height);
            pnlPage.AutoScroll = true;
            pnlPage.TabIndex = 1;

            var bottom = pageSize.Height + 16;
            var right = ListWidth + 16 + pageSize.Width;
            lblError.SetBounds(8, bottom, right - 8, 20);
            lblError.ForeColor = Color.Red;

            btnReset.Text = Resources.Option_Reset;
            btnReset.SetBounds(8, bottom + 24, 75, 23);
            btnReset.TabIndex = 2;
            btnReset.Click += btnReset_Click;

            btnOk.Name = "btnOk";
            btnOk.Text = Resources.Common_OK;
            btnOk.SetBounds(right - 156, bottom + 24, 75, 23);
            btnOk.TabIndex = 3;
            btnOk.Click += btnOk_Click;

            btnCancel.Name = "btnCancel";
            btnCancel.Text = Resources.Common_Cancel;
            btnCancel.SetBounds(right - 75, bottom + 24, 75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { lstPages, pnlPage, lblError, btnReset, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(right + 8, bottom + 55);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "OptionsForm";
            Text = Resources.Main_MenuOptions;
            ResumeLayout(false);
        }
    }
}
