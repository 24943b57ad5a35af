// Stand-in for the shared library's settings groups: the groups modules register their settings
// under, and the groups a user picks when creating a profile.
using System;

namespace Mars.Common.Profiles
{
	[Flags]
	public enum SettingsType
	{
		// Groups that modules register settings under (ModuleAppSettings.AddConfigSettings).
		Global = 1 << 0,
		App = 1 << 1,
		User = 1 << 2,
		Config = 1 << 3,
		DevConfig = 1 << 4,
		ProcessingUser = 1 << 5,
		ProcessingControl = 1 << 6,
		MainForm = 1 << 7,
		Input = 1 << 8,

		// Groups offered when creating a profile; the store maps each onto registered settings.
		Camera = 1 << 9,
		CropFrame = 1 << 10,
		ImageResizing = 1 << 11,
		ImageCorrection = 1 << 12,
		Measurements = 1 << 13,
		Application = 1 << 14,
		Overlay = 1 << 15,
		Calibration = 1 << 16,

		All = (1 << 17) - 1
	}
}
