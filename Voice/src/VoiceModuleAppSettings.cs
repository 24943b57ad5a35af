/*
 * Hands the settings store the names of the four voice settings, marked as both App and User
 * settings, under the same module id that VoiceSettingsProvider passes to its base, along with the
 * shared voice Settings instance; each profile callback ignores its argument and does nothing.
 */
using System;
using System.Configuration;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Voice
{
	/// <summary>
	/// Registers the voice settings with the settings store; they belong to the profiles.
	/// </summary>
	public class VoiceModuleAppSettings : ModuleAppSettings
	{
		public const string VoiceModuleId = "Voice";

		public VoiceModuleAppSettings()
		{
			// Only the properties listed in this chain are named to the store, so a setting added
			// to Settings must also be added here.
			var names = PropertiesFor<Properties.Settings>()
				.Property(s => s.InformantEnabled)
				.Property(s => s.InformantPhrase)
				.Property(s => s.InformantCountdown)
				.Property(s => s.VoiceCommandsEnabled)
				.GetNames();
			AddConfigSettings(names, SettingsType.App | SettingsType.User);
		}

		public override string ModuleId => VoiceModuleId;

		public override ApplicationSettingsBase ModuleSettings => Properties.Settings.Default;

		public override Action<string> ProfileChangedCallback => _ => { };
		public override Action<string> ProfileUpdatedCallback => _ => { };
		public override Action ProfileSavingCallback => () => { };
		public override Action LatestProfileModifiedCallback => () => { };
	}
}
