using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Wdm
{
	/// <summary>
	/// The camera's own property page as the camera settings window. The page is modal, so it is
	/// opened from the message loop once the caller has returned, and F3 pressed while it is up
	/// closes it. FormVisible tells whether the settings are open: hiding them with the main window
	/// closes the page but leaves them open, and they come back when the main window does.
	/// </summary>
	public class CameraSettingsUI : ICameraSettingsUI, IMessageFilter
	{
		private const int WM_KEYDOWN = 0x0100;

		private readonly Lazy<ApplicationController> controller;
		private readonly Lazy<IMainForm> mainForm;
		private readonly BehaviorSubject<bool> formVisible = new BehaviorSubject<bool>(false);

		/// <summary>
		/// The windows that were open before the page opened; null while the page is not up.
		/// </summary>
		private List<Form> formsBeforePage;
		private bool hidden;
		private bool locked;

		public CameraSettingsUI(Lazy<ApplicationController> controller, Lazy<IMainForm> mainForm)
		{
			this.controller = controller;
			this.mainForm = mainForm;
		}

		public IObservable<bool> FormVisible
		{
			get { return formVisible.DistinctUntilChanged(); }
		}

		public void Show()
		{
			if (locked)
				return;

			formVisible.OnNext(true);
			OpenPageLater();
		}

		public void Close()
		{
			formVisible.OnNext(false);
			ClosePage();
		}

		/// <summary>
		/// The page can not be disabled from outside as a whole, so its windows are.
		/// </summary>
		public void SetLocked(bool locked)
		{
			this.locked = locked;
			foreach (var form in PageForms())
				form.Enabled = !locked;
		}

		public void SetVisible(bool visible)
		{
			hidden = !visible;
			if (hidden)
				ClosePage();
			else if (formVisible.Value)
				OpenPageLater();
		}

		private void OpenPageLater()
		{
			var owner = (Form)mainForm.Value;
			if (owner.IsHandleCreated)
				owner.BeginInvoke(new Action(OpenPage));
		}

		private void OpenPage()
		{
			// Closed or hidden before the message loop came here, or up already.
			if (!formVisible.Value || hidden || formsBeforePage != null)
				return;

			formsBeforePage = Application.OpenForms.Cast<Form>().ToList();
			Application.AddMessageFilter(this);
			try
			{
				// Returns at once when no camera is connected.
				controller.Value.ShowCameraSettings(mainForm.Value.Handle);
			}
			finally
			{
				Application.RemoveMessageFilter(this);
				formsBeforePage = null;
				// Closed by the user (or never shown); a page closed by hiding stays open.
				if (!hidden)
					formVisible.OnNext(false);
			}
		}

		private void ClosePage()
		{
			// Mono ignores Close on a disabled window, and a lost camera locks the page first.
			foreach (var form in PageForms())
			{
				form.Enabled = true;
				form.Close();
			}
		}

		private IEnumerable<Form> PageForms()
		{
			if (formsBeforePage == null)
				return Enumerable.Empty<Form>();
			return Application.OpenForms.Cast<Form>().Except(formsBeforePage).ToList();
		}

		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			if (m.Msg != WM_KEYDOWN || ((Keys)(int)m.WParam | Control.ModifierKeys) != Keys.F3)
				return false;

			Close();
			return true;
		}
	}
}
