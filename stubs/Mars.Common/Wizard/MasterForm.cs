// Stand-in for the maker's shared library: the dialog that hosts a wizard's pages.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Wizard
{
	/// <summary>
	/// A dialog with the page's title and description on top, the page in the middle and Back, Next,
	/// Finish and Cancel at the bottom. Cancel and the close box end it with DialogResult.Cancel.
	/// </summary>
	public class MasterForm : Form, IMasterForm
	{
		private readonly Label lblTitle;
		private readonly Label lblDescription;
		private readonly Panel pnlPage;
		private readonly Button btnBack;
		private readonly Button btnNext;
		private readonly Button btnFinish;
		private readonly Button btnCancel;

		public event EventHandler BackClick;
		public event EventHandler NextClick;
		public event EventHandler FinishClick;

		public MasterForm()
		{
			SuspendLayout();

			lblTitle = new Label
			{
				Dock = DockStyle.Top,
				Height = 24,
				Font = new Font(Font, FontStyle.Bold),
				TextAlign = ContentAlignment.BottomLeft,
				Padding = new Padding(10, 0, 10, 0)
			};
			lblDescription = new Label
			{
				Dock = DockStyle.Fill,
				Padding = new Padding(20, 4, 10, 0)
			};
			var header = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = SystemColors.Window };
			header.Controls.Add(lblDescription);
			header.Controls.Add(lblTitle);

			var headerLine = new Label { Dock = DockStyle.Top, Height = 2, BorderStyle = BorderStyle.Fixed3D };

			pnlPage = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10) };

			btnBack = new Button { Text = "< Back", Size = new Size(80, 25) };
			btnNext = new Button { Text = "Next >", Size = new Size(80, 25) };
			btnFinish = new Button { Text = "Finish", Size = new Size(80, 25) };
			btnCancel = new Button { Text = "Cancel", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
			btnBack.Click += (s, e) => BackClick?.Invoke(this, EventArgs.Empty);
			btnNext.Click += (s, e) => NextClick?.Invoke(this, EventArgs.Empty);
			btnFinish.Click += (s, e) => FinishClick?.Invoke(this, EventArgs.Empty);

			var buttons = new FlowLayoutPanel
			{
				Dock = DockStyle.Bottom,
				Height = 41,
				FlowDirection = FlowDirection.RightToLeft,
				Padding = new Padding(6, 7, 6, 0)
			};
			buttons.Controls.AddRange(new Control[] { btnCancel, btnFinish, btnNext, btnBack });

			var footerLine = new Label { Dock = DockStyle.Bottom, Height = 2, BorderStyle = BorderStyle.Fixed3D };

			Controls.Add(pnlPage);
			Controls.Add(headerLine);
			Controls.Add(header);
			Controls.Add(footerLine);
			Controls.Add(buttons);

			CancelButton = btnCancel;
			ClientSize = new Size(500, 360);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			ResumeLayout(false);
		}

		public void ShowPage(WizardPageBase page)
		{
			pnlPage.SuspendLayout();
			pnlPage.Controls.Clear();
			page.Dock = DockStyle.Fill;
			pnlPage.Controls.Add(page);
			pnlPage.ResumeLayout();

			lblTitle.Text = page.Title;
			lblDescription.Text = page.Description;
			page.Focus();
		}

		public void EnableButtons(bool back, bool next, bool finish)
		{
			btnBack.Enabled = back;
			btnNext.Enabled = next;
			btnFinish.Enabled = finish;
			AcceptButton = finish ? btnFinish : next ? btnNext : null;
		}

		public void Close(DialogResult result)
		{
			DialogResult = result;
			Close();
		}
	}
}
