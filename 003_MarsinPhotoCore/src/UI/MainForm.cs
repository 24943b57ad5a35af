using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI.HotKeys;
using Mars.inPhoto.Core.UI.InfoBar;

namespace Mars.inPhoto.Core.UI
{
	/// <summary>
	/// The main window: menu on top, live view in the main panel, command buttons on the right and
	/// a status bar with the info-bar labels. The presenter fills it; the form only lays it out.
	/// </summary>
	public partial class MainForm : Form, IMainForm, IInfoBarControls
	{
		private readonly IHotKeyManager hotKeyManager;

		public MainForm(IHotKeyManager hotKeyManager)
		{
			this.hotKeyManager = hotKeyManager;
			InitializeComponent();
			lblLocked.Image = Resources.AdminPasswordImage;
			lblLocked.ToolTipText = Resources.Main_BlockParameters;
		}

		public MenuStrip MainMenu => mainMenu;

		public NotifyIcon TrayIcon => trayIcon;

		public ContextMenuStrip TrayMenu => trayMenu;

		public Panel MainPanel => mainPanel;

		public Panel RightPanel => rightPanel;

		public Panel MiddlePanel => middlePanel;

		public Panel BottomPanel => bottomPanel;

		public ToolStripItem ShotSizeStatus => lblShotSize;

		public ToolStripItem PreviewSizeStatus => lblPreviewSize;

		public ToolStripItem PreviewScaleStatus => lblPreviewScale;

		public ToolStripItem BatteryLevelStatus => lblBatteryLevel;

		public void UpdateStatus(string status)
		{
			lblStatus.Text = status;
		}

		/// <summary>
		/// Compact mode leaves the live view alone in the window: menu, command buttons and status
		/// bar are hidden, and the window keeps its size.
		/// </summary>
		public void SetCompactMode(bool compactModeOn)
		{
			SuspendLayout();
			mainMenu.Visible = !compactModeOn;
			rightPanel.Visible = !compactModeOn;
			statusStrip.Visible = !compactModeOn;
			ResumeLayout(true);
		}

		/// <summary>
		/// A size set from code keeps to MinimumSize, as on Windows; Mono's Form lets it go below.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, System.Math.Max(width, MinimumSize.Width), System.Math.Max(height, MinimumSize.Height), specified);
		}

		public void ResetWaitCursor()
		{
			UseWaitCursor = false;
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// The presenter disables the commands; the form shows the lock in the status bar.
		/// </summary>
		public void SetLocked(bool locked)
		{
			lblLocked.Visible = locked;
		}

		/// <summary>
		/// Every key goes to the hot key manager first, once; a key it handles goes no further, so
		/// a menu shortcut bound to the same key does not act a second time.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (hotKeyManager.ProcessKey(keyData))
				return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
