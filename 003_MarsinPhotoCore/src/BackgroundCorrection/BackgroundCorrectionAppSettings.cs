/*
 * Registers the four background correction properties of Properties.Settings with the module
 * settings base, under the same module id the settings provider uses; the four profile callbacks
 * do nothing.
 */
using System;
using System.Configuration;
using Mars.Common.Profiles;

namespace BackgroundCorrection
{
	/// <summary>
	/// Registers the background correction settings with the settings store.
	/// </summary>
	public class BackgroundCorrectionAppSettings : ModuleAppSettings
	{
		public const string ModuleIdValue = "BackgroundCorrection";

		public BackgroundCorrectionAppSettings()
		{
			// The names are gathered from the property lambdas rather than typed as strings.
			var names = PropertiesFor<Properties.Settings>()
				.Property(s => s.Enabled)
				.Property(s => s.Mode)
				.Property(s => s.Preset)
				.Property(s => s.ProcessPreview)
				.GetNames();
			// Each listed name is registered under both the App and the User settings type,
			// combined as flags.
			AddConfigSettings(names, SettingsType.App | SettingsType.User);
		}

		public override string ModuleId => ModuleIdValue;

		public override ApplicationSettingsBase ModuleSettings => Properties.Settings.Default;

		public override Action<string> ProfileChangedCallback => _ => { };
		public override Action<string> ProfileUpdatedCallback => _ => { };
		public override Action ProfileSavingCallback => () => { };
		public override Action LatestProfileModifiedCallback => () => { };
	}
}
