/*
 * Abstracts the main window so presenters can drive it without a concrete form: window state,
 * lifecycle events, menus, tray icon, layout panels, status text, compact mode and locking.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.FormState;

namespace Mars.inPhoto.Core.UI
{
	public interface IMainForm : ISaveableForm
	{
		/// <summary>
		/// These properties and events, and Show, Hide and Close, match the signatures of Form's
		/// own members, so a Form subclass meets them with no extra code.
		/// </summary>
		bool Visible { get; }
		IntPtr Handle { get; }
		bool IsHandleCreated { get; }
		Icon Icon { get; set; }
		string Text { get; set; }
		Control ActiveControl { get; set; }
		bool UseWaitCursor { get; set; }

		event EventHandler Load;
		event EventHandler Shown;
		event FormClosingEventHandler FormClosing;
		event FormClosedEventHandler FormClosed;
		event EventHandler VisibleChanged;
		event EventHandler SizeChanged;
		event EventHandler ResizeBegin;
		event EventHandler Resize;
		event EventHandler ResizeEnd;

		void Show();
		void Hide();
		void Close();

		MenuStrip MainMenu { get; }

		NotifyIcon TrayIcon { get; }
		ContextMenuStrip TrayMenu { get; }

		Panel MainPanel { get; }
		Panel RightPanel { get; }
		Panel MiddlePanel { get; }
		Panel BottomPanel { get; }

		void UpdateStatus(string status);
		void SetCompactMode(bool compactModeOn);

		void ResetWaitCursor();
		void SetLocked(bool locked);
	}
}
