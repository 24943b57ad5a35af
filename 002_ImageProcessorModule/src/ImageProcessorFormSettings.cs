/*
 * Persists only the processing window's position, kept in the ProcessingWindowLocation setting and
 * written by saving Properties.Settings.Default.
 */
using Mars.Common;
using Mars.Common.FormState;
using System.Drawing;
using System.Windows.Forms;

namespace ImageProcessorModule
{
	public class ImageProcessorFormSettings : FormStateSettings
	{
		public ImageProcessorFormSettings(ISaveableForm form) : base(form)
		{
		}

		protected override Point SavedLocation
		{
			get
			{
				return Properties.Settings.Default.ProcessingWindowLocation;
			}

			set
			{
				Properties.Settings.Default.ProcessingWindowLocation = value;
			}
		}

		/// <summary>
		/// Size and window state report null and drop any assigned value, so only the location is
		/// restored.
		/// </summary>
		protected override Size? SavedSize { get => null; set { } }

		protected override FormWindowState? SavedWindowsState { get => null; set { } }

		protected override void SaveSettings()
		{
			Properties.Settings.Default.Save();
		}
	}
}
