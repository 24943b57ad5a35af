namespace Mars.inPhoto.Core.UI
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblLocked = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblShotSize = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblPreviewSize = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblPreviewScale = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblBatteryLevel = new System.Windows.Forms.ToolStripStatusLabel();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.middlePanel = new System.Windows.Forms.Panel();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.Dock = System.Windows.Forms.DockStyle.Top;
			this.mainMenu.Name = "mainMenu";
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.lblStatus,
				this.lblLocked,
				this.lblShotSize,
				this.lblPreviewSize,
				this.lblPreviewScale,
				this.lblBatteryLevel});
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.ShowItemToolTips = true;
			// 
			// lblStatus
			// 
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Spring = true;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLocked
			// 
			this.lblLocked.Name = "lblLocked";
			this.lblLocked.Visible = false;
			// 
			// lblShotSize
			// 
			this.lblShotSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
			this.lblShotSize.Name = "lblShotSize";
			// 
			// lblPreviewSize
			// 
			this.lblPreviewSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
			this.lblPreviewSize.Name = "lblPreviewSize";
			// 
			// lblPreviewScale
			// 
			this.lblPreviewScale.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
			this.lblPreviewScale.Name = "lblPreviewScale";
			// 
			// lblBatteryLevel
			// 
			this.lblBatteryLevel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
			this.lblBatteryLevel.Name = "lblBatteryLevel";
			this.lblBatteryLevel.Visible = false;
			// 
			// mainPanel
			// 
			this.mainPanel.BackColor = System.Drawing.Color.Black;
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Name = "mainPanel";
			// 
			// middlePanel
			// 
			this.middlePanel.AutoSize = true;
			this.middlePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.middlePanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.middlePanel.Name = "middlePanel";
			// 
			// rightPanel
			// 
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Width = 180;
			// 
			// bottomPanel
			// 
			this.bottomPanel.AutoSize = true;
			this.bottomPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Name = "bottomPanel";
			// 
			// trayMenu
			// 
			this.trayMenu.Name = "trayMenu";
			// 
			// trayIcon
			// 
			this.trayIcon.ContextMenuStrip = this.trayMenu;
			// 
			// MainForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(820, 526);
			// The fill panel comes first: docking goes from the last control added to the first.
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.middlePanel);
			this.Controls.Add(this.rightPanel);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.mainMenu);
			this.MainMenuStrip = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultLocation;
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel lblStatus;
		private System.Windows.Forms.ToolStripStatusLabel lblLocked;
		private System.Windows.Forms.ToolStripStatusLabel lblShotSize;
		private System.Windows.Forms.ToolStripStatusLabel lblPreviewSize;
		private System.Windows.Forms.ToolStripStatusLabel lblPreviewScale;
		private System.Windows.Forms.ToolStripStatusLabel lblBatteryLevel;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Panel middlePanel;
		private System.Windows.Forms.Panel rightPanel;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.ContextMenuStrip trayMenu;
		private System.Windows.Forms.NotifyIcon trayIcon;
	}
}
