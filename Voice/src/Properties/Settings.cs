using System.Configuration;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Voice.Properties
{
	public sealed class Settings : ApplicationSettingsBase
	{
		private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default => defaultInstance;

		/// <summary>
		/// Speak the phrase and show the countdown before each capture.
		/// </summary>
		[SettingsProvider(typeof(VoiceSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool InformantEnabled
		{
			get { return (bool)this["InformantEnabled"]; }
			set { this["InformantEnabled"] = value; }
		}

		[SettingsProvider(typeof(VoiceSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("Attention. Look into the camera. Shooting.")]
		public string InformantPhrase
		{
			get { return (string)this["InformantPhrase"]; }
			set { this["InformantPhrase"] = value; }
		}

		/// <summary>
		/// Seconds counted down before the capture starts.
		/// </summary>
		[SettingsProvider(typeof(VoiceSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("3")]
		public int InformantCountdown
		{
			get { return (int)this["InformantCountdown"]; }
			set { this["InformantCountdown"] = value; }
		}

		/// <summary>
		/// Listen to the capture and AE/AF voice commands; read once, when the listener starts.
		/// </summary>
		[SettingsProvider(typeof(VoiceSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool VoiceCommandsEnabled
		{
			get { return (bool)this["VoiceCommandsEnabled"]; }
			set { this["VoiceCommandsEnabled"] = value; }
		}
	}

	public class VoiceSettingsProvider : CoreSettingsProvider
	{
		public VoiceSettingsProvider() : base(VoiceModuleAppSettings.VoiceModuleId)
		{
		}
	}
}
