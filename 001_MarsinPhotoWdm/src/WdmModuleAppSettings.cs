/*
 * Registers this module's settings under the id "Wdm". The check interval and the dialog option
 * are registered as Config settings, and the sizes and the video-capture flag as DevConfig
 * settings. Settings.Default is exposed as the module's store, and profile callbacks are turned
 * into static events.
 */
using System;
using System.Configuration;
using AForge.Video.DirectShow;
using Mars.Common;
using Mars.Common.Profiles;
using Mars.Common.Tools;
using Mars.inPhoto.Wdm.Properties;
using Settings = Mars.inPhoto.Wdm.Properties.Settings;

namespace Mars.inPhoto.Wdm
{
	public class WdmModuleAppSettings : ModuleAppSettings
	{
		/// <summary>
		/// Also passed to WdmSettingsProvider, so the stored settings and this module share the id.
		/// </summary>
		public const string WdmModuleId = "Wdm";

		public WdmModuleAppSettings()
		{
			var config = PropertiesFor<Settings>()
				.Property(_ => _.CameraCheckInterval)
				.Property(_ => _.UseNativeCameraFormatDialog)
				.GetNames();
			AddConfigSettings(config, SettingsType.Config);

			var devConfig = PropertiesFor<Settings>()
				.Property(_ => _.FrameSize)
				.Property(_ => _.SnapshotSize)
				.Property(_ => _.UseVideoForCapture)
				.GetNames();
			AddConfigSettings(devConfig, SettingsType.DevConfig);
		}

		public override string ModuleId => WdmModuleId;

		public override ApplicationSettingsBase ModuleSettings => Settings.Default;

		/// <summary>
		/// The callbacks raise static events with this object as sender, so listeners can subscribe
		/// without an instance. Each event starts with an empty delegate, so raising it with no
		/// listeners is harmless.
		/// </summary>
		public override Action<string> ProfileChangedCallback => name =>
			ProfileChanged(this, new EventArgs<string> {Data = name});

		public override Action<string> ProfileUpdatedCallback => name =>
			ProfileUpdated(this, new EventArgs<string> { Data = name });

		public override Action ProfileSavingCallback => () =>
			ProfileSaving(this, EventArgs.Empty);

		public override Action LatestProfileModifiedCallback => () =>
			LatestProfileModified(this, EventArgs.Empty);

		public static event EventHandler<EventArgs<string>> ProfileChanged = delegate { };
		public static event EventHandler<EventArgs<string>> ProfileUpdated = delegate { };
		public static event EventHandler ProfileSaving = delegate { };
		public static event EventHandler LatestProfileModified = delegate { };
	}
}
