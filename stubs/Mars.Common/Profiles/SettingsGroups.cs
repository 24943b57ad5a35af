// Stand-in for the shared library's mapping from the groups a user picks for a profile onto the
// settings modules register. A registered group picks the settings registered under it; a profile
// group picks registered settings by group and by name ("ModuleId.SettingName").
using System.Linq;
using System.Text.RegularExpressions;

namespace Mars.Common.Profiles
{
	internal static class SettingsGroups
	{
		private const SettingsType RegisteredGroups =
			SettingsType.Global | SettingsType.App | SettingsType.User | SettingsType.Config | SettingsType.DevConfig |
			SettingsType.ProcessingUser | SettingsType.ProcessingControl | SettingsType.MainForm | SettingsType.Input;

		private class Rule
		{
			public Rule(SettingsType group, SettingsType registered, string name)
			{
				Group = group;
				Registered = registered;
				Name = new Regex(name, RegexOptions.CultureInvariant);
			}

			public SettingsType Group { get; private set; }
			public SettingsType Registered { get; private set; }
			public Regex Name { get; private set; }
		}

		private static readonly Rule[] rules =
		{
			// Device settings, the camera choice and its handling.
			new Rule(SettingsType.Camera, SettingsType.DevConfig, ""),
			new Rule(SettingsType.Camera, SettingsType.Config | SettingsType.Global, @"\.(?!Show)\w*Camera|\.Rotation$"),
			// Crop and frame of the processed picture.
			new Rule(SettingsType.CropFrame, SettingsType.ProcessingUser, @"\.\w*(Crop|Ratio|Zoom|Offset|Frame|Corner|Face)"),
			// Size of the result: resizing, resolution and the size limit reached by compression.
			new Rule(SettingsType.ImageResizing, SettingsType.Input, ""),
			new Rule(SettingsType.ImageResizing, SettingsType.Global, @"\.\w*(ImageSize|ImageResolution|ImageCompression)"),
			// Colour, tone and background of the picture.
			new Rule(SettingsType.ImageCorrection, SettingsType.ProcessingControl, ""),
			new Rule(SettingsType.ImageCorrection, SettingsType.ProcessingUser, @"\.\w*Grayscale"),
			new Rule(SettingsType.ImageCorrection, SettingsType.App, @"^BackgroundCorrection\."),
			// Rulers, scale bars, calibrations and the measurement window.
			new Rule(SettingsType.Measurements, SettingsType.Config | SettingsType.Global, @"\.(Ruler|ScaleBar|Calibration|SaveCalibrationProfile|Mw|ResultImageSavingOption)"),
			// What is drawn over the live picture.
			new Rule(SettingsType.Overlay, SettingsType.Global | SettingsType.Config, @"\.(Overlay|Zebra|Ruler|ScaleBar)"),
			// The calibration list and the chosen calibration.
			new Rule(SettingsType.Calibration, SettingsType.Global | SettingsType.Config, @"\.Calibration(s|Index)$"),
		};

		/// <summary>
		/// Application takes the application-wide settings that no other picked-by-user group covers.
		/// </summary>
		private const SettingsType ApplicationRegistered = SettingsType.App | SettingsType.Global | SettingsType.MainForm;

		private const SettingsType ApplicationExcludes = SettingsType.Camera | SettingsType.CropFrame |
			SettingsType.ImageResizing | SettingsType.ImageCorrection | SettingsType.Measurements;

		/// <summary>
		/// True when a setting registered under the given groups belongs to any of the requested groups.
		/// </summary>
		public static bool Covers(SettingsType requested, string moduleId, string name, SettingsType registered)
		{
			if ((requested & registered & RegisteredGroups) != 0)
				return true;

			var qualifiedName = moduleId + "." + name;
			if ((requested & SettingsType.Application) != 0 && (registered & ApplicationRegistered) != 0 &&
				!ByRules(ApplicationExcludes, qualifiedName, registered))
				return true;

			return ByRules(requested, qualifiedName, registered);
		}

		private static bool ByRules(SettingsType requested, string qualifiedName, SettingsType registered)
		{
			return rules.Any(rule => (requested & rule.Group) != 0 && (registered & rule.Registered) != 0 &&
				rule.Name.IsMatch(qualifiedName));
		}
	}
}
