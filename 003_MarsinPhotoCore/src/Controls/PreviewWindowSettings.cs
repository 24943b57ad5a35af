/*
 * Maps the preview window's saved location, size and window state onto application settings for
 * the shared form-state logic. Saving writes them with Settings.Default.Save.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.FormState;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Controls
{
	public class PreviewWindowSettings : FormStateSettings
	{
		public PreviewWindowSettings(ISaveableForm form)
			: base(form)
		{
		}

		protected override Point SavedLocation
		{
			get { return Settings.Default.PreviewWindowLocation; }
			set { Settings.Default.PreviewWindowLocation = value; }
		}

		protected override Size? SavedSize
		{
			get { return Settings.Default.PreviewWindowSize; }
			set
			{
				// A null size is ignored, so the previous stored size is kept.
				if (value.HasValue)
					Settings.Default.PreviewWindowSize = value.Value;
			}
		}

		protected override FormWindowState? SavedWindowsState
		{
			get { return Settings.Default.PreviewWindowState; }
			set
			{
				// A null state is ignored, so the previous stored state is kept.
				if (value.HasValue)
					Settings.Default.PreviewWindowState = value.Value;
			}
		}

		protected override void SaveSettings()
		{
			Settings.Default.Save();
		}

		protected override void ApplyLocation(Point location)
		{
			// An empty point, both coordinates 0, is treated as no stored location, so the form
			// keeps its default place.
			if (!location.IsEmpty)
			{
				// Negative coordinates are clamped only with a single screen. For example, (-50,
				// 30) becomes (0, 30). With several screens a negative position can lie on another
				// monitor, so it is kept.
				bool singleScreen = Screen.AllScreens.Length == 1;
				if (location.X < 0 && singleScreen)
					location.X = 0;
				if (location.Y < 0 && singleScreen)
					location.Y = 0;
				form.Location = location;
			}
		}
	}
}
