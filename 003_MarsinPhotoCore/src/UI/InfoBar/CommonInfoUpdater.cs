using System;
using System.Drawing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.UI.InfoBar
{
	/// <summary>
	/// Fills the info bar from the preview container: the shot (frame) size, the live view size
	/// and the scale at which the frame is shown there. Sizes read "-" while no frame is known.
	/// </summary>
	[ServiceMeta(Shared = true, RegisterSelf = true)]
	public class CommonInfoUpdater : IService
	{
		private readonly IInfoBarControls controls;
		private readonly IPreviewContainer container;

		public CommonInfoUpdater(IInfoBarControls controls, IPreviewContainer container)
		{
			this.controls = controls;
			this.container = container;

			controls.ShotSizeStatus.ToolTipText = Resources.StatusBar_ShotSizeToolTip;
			controls.PreviewSizeStatus.ToolTipText = Resources.StatusBar_PreviewSizeToolTip;
			controls.PreviewScaleStatus.ToolTipText = Resources.StatusBar_PreviewScaleToolTip;
		}

		public void Update()
		{
			var frame = container.PreviewFrameSize;
			var view = container.LiveViewSize;

			controls.ShotSizeStatus.Text = Format(Resources.StatusBar_ShotSize, FormatSize(frame));
			controls.PreviewSizeStatus.Text = Format(Resources.StatusBar_PreviewSize, FormatSize(view));
			controls.PreviewScaleStatus.Text = Format(Resources.StatusBar_PreviewScale, FormatScale(frame, view));
		}

		private static string Format(string caption, string value)
		{
			return string.Format("{0}: {1}", caption, value);
		}

		private static string FormatSize(Size size)
		{
			return size.Width > 0 && size.Height > 0 ? string.Format("{0}x{1}", size.Width, size.Height) : "-";
		}

		/// <summary>
		/// The frame is fitted into the live view with its aspect kept, so the smaller of the two
		/// ratios is the scale: a 1280x720 frame in a 640x480 view is shown at 50%.
		/// </summary>
		private static string FormatScale(Size frame, Size view)
		{
			if (frame.Width <= 0 || frame.Height <= 0 || view.Width <= 0 || view.Height <= 0)
				return "-";
			double scale = Math.Min((double)view.Width / frame.Width, (double)view.Height / frame.Height);
			return string.Format("{0}%", (int)Math.Round(scale * 100));
		}
	}
}
