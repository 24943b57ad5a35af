/*
 * Reads and writes the main window's location, size and window state through the application
 * settings, and SaveSettings writes them out; a null size or state leaves the stored value as it
 * was.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.FormState;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.UI
{
	/// <summary>
	/// Maps the main window's saved state onto application settings.
	/// </summary>
	public class MainFormSettings : FormStateSettings
	{
		public MainFormSettings(ISaveableForm form)
			: base(form)
		{
		}

		protected override Point SavedLocation
		{
			get { return Settings.Default.MainFormLocation; }
			set { Settings.Default.MainFormLocation = value; }
		}

		protected override Size? SavedSize
		{
			get { return Settings.Default.MainFormSize; }
			set
			{
				if (value.HasValue)
					Settings.Default.MainFormSize = value.Value;
			}
		}

		protected override FormWindowState? SavedWindowsState
		{
			get { return Settings.Default.MainFormWindowState; }
			set
			{
				if (value.HasValue)
					Settings.Default.MainFormWindowState = value.Value;
			}
		}

		protected override void SaveSettings()
		{
			Settings.Default.Save();
		}

		protected override void ApplyLocation(Point location)
		{
			// With one screen a negative coordinate is pulled to 0, so (-8, 40) becomes (0, 40);
			// with several screens it is kept, since another screen can lie left of or above the
			// primary one.
			bool singleScreen = Screen.AllScreens.Length == 1;
			if (location.X < 0 && singleScreen)
				location.X = 0;
			if (location.Y < 0 && singleScreen)
				location.Y = 0;
			base.ApplyLocation(location);
		}
	}
}
