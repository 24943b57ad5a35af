/*
 * Declares which Core settings take part in profiles and how profile changes reach the rest of the
 * application. The constructor sorts Settings properties into three groups and registers each with
 * its own SettingsType flags through the inherited AddConfigSettings. The overrides give the base
 * class the module id, the Settings.Default store, and callbacks that raise this class's static
 * events. Because those events are static, subscribers listen on the type rather than on an
 * instance. LoadingFilter lets the Language value come from the registry, and every other value
 * passes through unchanged.
 */
using Mars.Common;
using Mars.Common.Profiles;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using Microsoft.Win32;
using System;
using System.Configuration;

namespace Mars.inPhoto.Core.Profiles
{
    public class CoreModuleAppSettings : ModuleAppSettings
    {
        /// <summary>
        /// Shared id: ModuleId returns it and the provider class at the bottom passes it to its
        /// base, so both name the same module.
        /// </summary>
        public const string CoreModuleId = "Core";

        /// <summary>
        /// Each static event starts with an empty delegate, so the callbacks below can raise it
        /// without a null check even when nothing is subscribed. A handler attached once hears
        /// every instance, with the raising instance as sender.
        /// </summary>
        public static event EventHandler<EventArgs<string>> ProfileChanged = delegate { };
        public static event EventHandler<EventArgs<string>> ProfileUpdated = delegate { };
        public static event EventHandler ProfileSaving = delegate { };
        public static event EventHandler LatestProfileModified = delegate { };

        /// <summary>
        /// Declares config settings for "Core" module
        /// </summary>
        /// <seealso cref="IModuleAppSettings"/>
        public CoreModuleAppSettings()
        {
            // Each Property lambda picks a Settings member by expression rather than by string,
            // and GetNames turns the chain into the list of names. A member left out of all three
            // groups is not registered here.
            var defaultSettings = PropertiesFor<Settings>()
                .Property(s=>s.ImageFolder)
                .Property(s=>s.ImagePrefix)
                .Property(s=>s.ImageCounter)
                .Property(s=>s.UseImageCounter)
                .Property(s=>s.TwainBackup)
                .Property(s=>s.AskBeforeSave)
                .Property(s=>s.LastSavedToFolder)
                .Property(s=>s.FlattenDate)
                .Property(s=>s.SeparateDay)
                .Property(s=>s.SeparateMonth)
                .Property(s=>s.SeparateYear)
                .Property(s=>s.ProcessingWindowMode)
                .Property(s=>s.ImageProcessingType)
                .Property(s=>s.EnableImageProcessing)
                .Property(s=>s.EnableFaceDetection)
                .Property(s=>s.FaceTrackingSpeed)
                .Property(s=>s.EnableFaceTracking)
                .Property(s=>s.Language)
                .Property(s=>s.Rotation)
                .Property(s=>s.OverwriteExistingImage)
                .Property(s=>s.ImageCompression)
                .Property(s=>s.LimitImageSize)
                .Property(s=>s.ImageSizeLimit)
                .Property(s=>s.SetImageResolution)
                .Property(s=>s.ImageResolution)
                .Property(s=>s.MaxImageCompression)
                .Property(s=>s.DestinationFormat)
                .Property(s=>s.OverlayGridType)
                .Property(s=>s.OverlayGridColor)
                .Property(s=>s.OverlayCrossHairType)
                .Property(s=>s.OverlayCrossHairColor)
                .Property(s=>s.ZebraMinLightness)
                .Property(s=>s.ZebraMaxLightness)
                .Property(s=>s.ZebraUnderExpositionColor)
                .Property(s=>s.ZebraOverExpositionColor)
                .Property(s=>s.CameraName)
                .Property(s=>s.CameraSettingsVisible)
                .Property(s=>s.ShowProfileButton)
                .Property(s=>s.ShowCloseButton)
                .Property(s=>s.TouchscreenInterface)
                .Property(s=>s.HideToTray)
                .Property(s=>s.CloseOnCapture)
                .Property(s=>s.LockedMode)
                .Property(s=>s.CompactMode)
                .Property(s=>s.LockOnExit)
                .Property(s=>s.NextCameraAuto)
                .Property(s=>s.TlcInterval)
                .Property(s=>s.ShowCaptureToFileButton)
                .Property(s=>s.ShowCaptureToTwainButton)
                .Property(s=>s.ShowCaptureToClipboardButton)
                .Property(s=>s.ShowUpdateAeAfButton)
                .Property(s=>s.ShowCameraSettingsButton)
                .Property(s=>s.ExternalTools)
                .Property(s=>s.PreviewWindowLocation)
                .Property(s=>s.PreviewWindowSize)
                .Property(s=>s.PreviewWindowState)
                .Property(s=>s.PreviewWindowVisible)
                .Property(s=>s.UseWindows10Theme)
                .Property(s=>s.Windows10Checked)
                .Property(s => s.SaveCalibrationProfile)
                .GetNames();

            // The first group, covering capture, saving, overlay, camera and preview-window
            // settings, carries Global, App and User together.
            AddConfigSettings(defaultSettings, SettingsType.Global | SettingsType.App | SettingsType.User);

            var extendedSettings = PropertiesFor<Settings>()
                .Property(s => s.RulerType)
                .Property(s => s.RulerColor)
                .Property(s => s.RulerGrid)
                .Property(s => s.CalibrationIndex)
                .Property(s => s.ScaleBarType)
                .Property(s => s.ScaleBarColor)
                .Property(s => s.MwUsePreviewSettings)
                .Property(s => s.MwRulerType)
                .Property(s => s.MwRulerColor)
                .Property(s => s.MwRulerGrid)
                .Property(s => s.MwCalibrationIndex)
                .Property(s => s.MwScaleBarType)
                .Property(s => s.MwScaleBarColor)
                .Property(s => s.MwFormLocation)
                .Property(s => s.MwFormSize)
                .Property(s => s.MwWindowState)
                .Property(s => s.MwUseCrop)
                .Property(s => s.MwCropFormLocation)
                .Property(s => s.MwCropFormSize)
                .Property(s => s.MwCropWindowState)
                .Property(s => s.MwCropLastImageSize)
                .Property(s => s.MwCropLastCrop)
                .Property(s => s.ResultImageSavingOption)
                .GetNames();

            // Unlike the first group, the ruler, scale bar, calibration and Mw-prefixed settings
            // carry Config and lack Global.
            AddConfigSettings(extendedSettings, SettingsType.App | SettingsType.User | SettingsType.Config);

            var hiddenSettings = PropertiesFor<Settings>()
                .Property(s => s.MainFormWindowState)
                .Property(s => s.MainFormLocation)
                .Property(s => s.MainFormSize)
                .Property(s => s.Calibrations)
                .GetNames();

            // Main-form placement and Calibrations get only Global, with none of the App, User or
            // Config flags.
            AddConfigSettings(hiddenSettings, SettingsType.Global );
        }

        public override string ModuleId => CoreModuleId;
        /// <summary>
        /// Settings.Default is the generated application-wide settings instance, so every
        /// CoreModuleAppSettings object reports the same store.
        /// </summary>
        public override ApplicationSettingsBase ModuleSettings => Settings.Default;

        /// <summary>
        /// Each callback wraps its string in EventArgs&lt;string&gt;.Data and raises the matching
        /// static event with this instance as sender.
        /// </summary>
        public override Action<string> ProfileChangedCallback => s => ProfileChanged(this, new EventArgs<string> { Data = s });
        public override Action<string> ProfileUpdatedCallback => s => ProfileUpdated(this, new EventArgs<string> { Data = s });
        public override Action ProfileSavingCallback => () => ProfileSaving(this, EventArgs.Empty);

        public override object LoadingFilter(object value, string name, bool valueIsFromConfig)
        {
            // Only a Language value that did not come from config is looked up in the application
            // registry key; the using statement is the whole if body.
            if (name == nameof(Settings.Language) && !valueIsFromConfig)
                using (var regKey = AppInfo.OpenAppRegKey())
                {
                    // If the key cannot be opened, ?. yields null and using disposes nothing. A
                    // missing or non-string value also falls through. Example: a registry string
                    // "de" is returned in place of the passed value.
                    string val = regKey?.GetValue(nameof(Settings.Language)) as string;
                    if (val != null) return val;
                }
            // This is reached for every other setting, for a Language value from config, and when
            // the registry holds no string.
            return value;
        }

        public override Action LatestProfileModifiedCallback => () => LatestProfileModified(this, EventArgs.Empty);
    }

    /// <summary>
    /// The provider is bound to the "Core" module by passing CoreModuleId to its base constructor,
    /// and adds no behaviour of its own.
    /// </summary>
    class CoreSettingsProviderApplication : CoreSettingsProvider
    {
        public CoreSettingsProviderApplication() : base(CoreModuleAppSettings.CoreModuleId)
        {}
    }

}
