/*
 * Holds four user-scoped background correction settings. Each property reads and writes the base
 * indexer under its own name, and each is stored through BackgroundCorrectionSettingsProvider,
 * which passes the module id to CoreSettingsProvider.
 */
using System.Configuration;
using Mars.Common.Profiles;

namespace BackgroundCorrection.Properties
{
	public sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the single instance so that Default can be shared across threads.
		/// </summary>
		private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default => defaultInstance;

		[SettingsProvider(typeof(BackgroundCorrectionSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool Enabled
		{
			get { return (bool)this["Enabled"]; }
			set { this["Enabled"] = value; }
		}

		[SettingsProvider(typeof(BackgroundCorrectionSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("Normalization")]
		public BackgroundCorrectionMode Mode
		{
			// The default text "Normalization" is converted to the enum by the settings framework,
			// so the cast needs a valid member name there.
			get { return (BackgroundCorrectionMode)this["Mode"]; }
			set { this["Mode"] = value; }
		}

		[SettingsProvider(typeof(BackgroundCorrectionSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("Medium")]
		public string Preset
		{
			// Kept as a plain name; CorrectionPreset.FindByName maps a name matching no preset,
			// such as "Extreme", to Low, the first preset.
			get { return (string)this["Preset"]; }
			set { this["Preset"] = value; }
		}

		[SettingsProvider(typeof(BackgroundCorrectionSettingsProvider))]
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool ProcessPreview
		{
			get { return (bool)this["ProcessPreview"]; }
			set { this["ProcessPreview"] = value; }
		}
	}

	public class BackgroundCorrectionSettingsProvider : CoreSettingsProvider
	{
		/// <summary>
		/// This is the same constant that BackgroundCorrectionAppSettings returns as ModuleId.
		/// </summary>
		public BackgroundCorrectionSettingsProvider() : base(BackgroundCorrectionAppSettings.ModuleIdValue) {}
	}
}
