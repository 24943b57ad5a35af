using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Wdm
{
	/// <summary>
	/// The main window's presenter for DirectShow cameras. Preview frames are scaled down on the
	/// worker to the live view's size, so the controller is told that size whenever it may change.
	/// </summary>
	public class MainFormPresenter : MainFormPresenterBase
	{
		private Wdm.ApplicationController Controller
		{
			get { return (Wdm.ApplicationController)ApplicationController; }
		}

		protected override void CustomizeUI(IMainForm mainForm)
		{
			base.CustomizeUI(mainForm);
			AddBackgroundCorrectionOptionsItem();
			mainPanel.SizeChanged += (s, e) => UpdateLiveViewSize();
		}

		/// <summary>
		/// The base class has set every command; what remains is the live view size, which the
		/// window may have changed since the last update.
		/// </summary>
		protected override void UpdateInterfaceInternal(bool enable, bool allowCameraOperations)
		{
			UpdateLiveViewSize();
		}

		/// <summary>
		/// Compact mode hides the menu, the buttons and the status bar, so the space around the
		/// live view that the zoom presets add to the frame size is measured again.
		/// </summary>
		protected override void CompactModeChanged()
		{
			base.CompactModeChanged();
			sizeWithoutMainPanel = mainForm.Size - mainPanel.Size;
		}

		private void UpdateLiveViewSize()
		{
			Controller.SetLiveViewSize(LiveViewSize);
		}
	}
}
