using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Services;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Mars.inPhoto.Core.Properties;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
public sealed class Settings : ApplicationSettingsBase
{
    private static Settings defaultInstance = (Settings)Synchronized(new Settings());

    public static Settings Default => defaultInstance;

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public string ImageFolder
    {
        get { return (string)this["ImageFolder"]; }
        set { this["ImageFolder"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public string ImagePrefix
    {
        get { return (string)this["ImagePrefix"]; }
        set { this["ImagePrefix"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool TwainBackup
    {
        get { return (bool)this["TwainBackup"]; }
        set { this["TwainBackup"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("1")]
    public int ImageCounter
    {
        get { return (int)this["ImageCounter"]; }
        set { this["ImageCounter"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool AskBeforeSave
    {
        get { return (bool)this["AskBeforeSave"]; }
        set { this["AskBeforeSave"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public string LastSavedToFolder
    {
        get { return (string)this["LastSavedToFolder"]; }
        set { this["LastSavedToFolder"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool FlattenDate
    {
        get { return (bool)this["FlattenDate"]; }
        set { this["FlattenDate"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool SeparateDay
    {
        get { return (bool)this["SeparateDay"]; }
        set { this["SeparateDay"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool SeparateMonth
    {
        get { return (bool)this["SeparateMonth"]; }
        set { this["SeparateMonth"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool SeparateYear
    {
        get { return (bool)this["SeparateYear"]; }
        set { this["SeparateYear"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("2")]
    public int ProcessingWindowMode
    {
        get { return (int)this["ProcessingWindowMode"]; }
        set { this["ProcessingWindowMode"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("IDImageProcessing")]
    public string ImageProcessingType
    {
        get { return (string)this["ImageProcessingType"]; }
        set { this["ImageProcessingType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool EnableImageProcessing
    {
        get { return (bool)this["EnableImageProcessing"]; }
        set { this["EnableImageProcessing"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool EnableFaceDetection
    {
        get { return (bool)this["EnableFaceDetection"]; }
        set { this["EnableFaceDetection"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("5")]
    public int FaceTrackingSpeed
    {
        get { return (int)this["FaceTrackingSpeed"]; }
        set { this["FaceTrackingSpeed"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool EnableFaceTracking
    {
        get { return (bool)this["EnableFaceTracking"]; }
        set { this["EnableFaceTracking"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("en")]
    public string Language
    {
        get { return (string)this["Language"]; }
        set { this["Language"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool HideToTray
    {
        get { return (bool)this["HideToTray"]; }
        set { this["HideToTray"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool CloseOnCapture
    {
        get { return (bool)this["CloseOnCapture"]; }
        set { this["CloseOnCapture"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool LockedMode
    {
        get { return (bool)this["LockedMode"]; }
        set { this["LockedMode"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool UseImageCounter
    {
        get { return (bool)this["UseImageCounter"]; }
        set { this["UseImageCounter"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool OverwriteExistingImage
    {
        get { return (bool)this["OverwriteExistingImage"]; }
        set { this["OverwriteExistingImage"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int ImageCompression
    {
        get { return (int)this["ImageCompression"]; }
        set { this["ImageCompression"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool LimitImageSize
    {
        get { return (bool)this["LimitImageSize"]; }
        set { this["LimitImageSize"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("4194304")]
    public int ImageSizeLimit
    {
        get { return (int)this["ImageSizeLimit"]; }
        set { this["ImageSizeLimit"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("90")]
    public int MaxImageCompression
    {
        get { return (int)this["MaxImageCompression"]; }
        set { this["MaxImageCompression"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int OverlayGridType
    {
        get { return (int)this["OverlayGridType"]; }
        set { this["OverlayGridType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("LightGray")]
    public Color OverlayGridColor
    {
        get { return (Color)this["OverlayGridColor"]; }
        set { this["OverlayGridColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int OverlayCrossHairType
    {
        get { return (int)this["OverlayCrossHairType"]; }
        set { this["OverlayCrossHairType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Black")]
    public Color OverlayCrossHairColor
    {
        get { return (Color)this["OverlayCrossHairColor"]; }
        set { this["OverlayCrossHairColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int RulerType
    {
        get { return (int)this["RulerType"]; }
        set { this["RulerType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Gray")]
    public Color RulerColor
    {
        get { return (Color)this["RulerColor"]; }
        set { this["RulerColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool RulerGrid
    {
        get { return (bool)this["RulerGrid"]; }
        set { this["RulerGrid"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("-1")]
    public int CalibrationIndex
    {
        get { return (int)this["CalibrationIndex"]; }
        set { this["CalibrationIndex"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue(null)]
    public Dictionary<string, object>[] Calibrations
    {
        get { return (Dictionary<string, object>[])this["Calibrations"]; }
        set { this["Calibrations"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int ScaleBarType
    {
        get { return (int)this["ScaleBarType"]; }
        set { this["ScaleBarType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Gray")]
    public Color ScaleBarColor
    {
        get { return (Color)this["ScaleBarColor"]; }
        set { this["ScaleBarColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool MwUsePreviewSettings
    {
        get { return (bool)this["MwUsePreviewSettings"]; }
        set { this["MwUsePreviewSettings"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int MwRulerType
    {
        get { return (int)this["MwRulerType"]; }
        set { this["MwRulerType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Gray")]
    public Color MwRulerColor
    {
        get { return (Color)this["MwRulerColor"]; }
        set { this["MwRulerColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool MwRulerGrid
    {
        get { return (bool)this["MwRulerGrid"]; }
        set { this["MwRulerGrid"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("-1")]
    public int MwCalibrationIndex
    {
        get { return (int)this["MwCalibrationIndex"]; }
        set { this["MwCalibrationIndex"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int MwScaleBarType
    {
        get { return (int)this["MwScaleBarType"]; }
        set { this["MwScaleBarType"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Gray")]
    public Color MwScaleBarColor
    {
        get { return (Color)this["MwScaleBarColor"]; }
        set { this["MwScaleBarColor"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Point MwFormLocation
    {
        get { return (Point)this["MwFormLocation"]; }
        set { this["MwFormLocation"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Size MwFormSize
    {
        get { return (Size)this["MwFormSize"]; }
        set { this["MwFormSize"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Normal")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public FormWindowState MwWindowState
    {
        get { return (FormWindowState)this["MwWindowState"]; }
        set { this["MwWindowState"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("OriginalImageOnly")]
    public ResultImageSavingOption ResultImageSavingOption
    {
        get { return (ResultImageSavingOption)this["ResultImageSavingOption"]; }
        set { this["ResultImageSavingOption"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool MwUseCrop
    {
        get { return (bool)this["MwUseCrop"]; }
        set { this["MwUseCrop"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Point MwCropFormLocation
    {
        get { return (Point)this["MwCropFormLocation"]; }
        set { this["MwCropFormLocation"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Size MwCropFormSize
    {
        get { return (Size)this["MwCropFormSize"]; }
        set { this["MwCropFormSize"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Normal")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public FormWindowState MwCropWindowState
    {
        get { return (FormWindowState)this["MwCropWindowState"]; }
        set { this["MwCropWindowState"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Size MwCropLastImageSize
    {
        get { return (Size)this["MwCropLastImageSize"]; }
        set { this["MwCropLastImageSize"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0, 0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Rectangle MwCropLastCrop
    {
        get { return (Rectangle)this["MwCropLastCrop"]; }
        set { this["MwCropLastCrop"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("2")]
    public int ZebraMinLightness
    {
        get { return (int)this["ZebraMinLightness"]; }
        set { this["ZebraMinLightness"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Red")]
    public Color ZebraUnderExpositionColor
    {
        get { return (Color)this["ZebraUnderExpositionColor"]; }
        set { this["ZebraUnderExpositionColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("253")]
    public int ZebraMaxLightness
    {
        get { return (int)this["ZebraMaxLightness"]; }
        set { this["ZebraMaxLightness"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("LightGreen")]
    public Color ZebraOverExpositionColor
    {
        get { return (Color)this["ZebraOverExpositionColor"]; }
        set { this["ZebraOverExpositionColor"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    public Point MainFormLocation
    {
        get { return (Point)this["MainFormLocation"]; }
        set { this["MainFormLocation"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    public Size MainFormSize
    {
        get { return (Size)this["MainFormSize"]; }
        set { this["MainFormSize"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Normal")]
    public FormWindowState MainFormWindowState
    {
        get { return (FormWindowState)this["MainFormWindowState"]; }
        set { this["MainFormWindowState"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public string CameraName
    {
        get { return (string)this["CameraName"]; }
        set { this["CameraName"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("None")]
    public Rotation Rotation
    {
        get { return (Rotation)this["Rotation"]; }
        set { this["Rotation"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool CameraSettingsVisible
    {
        get { return (bool)this["CameraSettingsVisible"]; }
        set { this["CameraSettingsVisible"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool ShowProfileButton
    {
        get { return (bool)this["ShowProfileButton"]; }
        set { this["ShowProfileButton"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool ShowCloseButton
    {
        get { return (bool)this["ShowCloseButton"]; }
        set { this["ShowCloseButton"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool CompactMode
    {
        get { return (bool)this["CompactMode"]; }
        set { this["CompactMode"] = value; }
    }

    [DebuggerNonUserCode]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DefaultSettingValue("False")]
    public bool TouchscreenInterface
    {
        get { return (bool)this["TouchscreenInterface"]; }
        set { this["TouchscreenInterface"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public bool LockOnExit
    {
        get { return (bool)this["LockOnExit"]; }
        set { this["LockOnExit"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public string Profile
    {
        get { return (string)this["Profile"]; }
        set { this["Profile"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public bool ShowCaptureToTwainButton
    {
        get { return (bool)this["ShowCaptureToTwainButton"]; }
        set { this["ShowCaptureToTwainButton"] = value; }
    }

    [DebuggerNonUserCode]
    [UserScopedSetting]
    [DefaultSettingValue("True")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public bool ShowCaptureToFileButton
    {
        get { return (bool)this["ShowCaptureToFileButton"]; }
        set { this["ShowCaptureToFileButton"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool SetImageResolution
    {
        get { return (bool)this["SetImageResolution"]; }
        set { this["SetImageResolution"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("300")]
    public int ImageResolution
    {
        get { return (int)this["ImageResolution"]; }
        set { this["ImageResolution"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool ShowCaptureToClipboardButton
    {
        get { return (bool)this["ShowCaptureToClipboardButton"]; }
        set { this["ShowCaptureToClipboardButton"] = value; }
    }

    [DebuggerNonUserCode]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DefaultSettingValue("True")]
    public bool ShowUpdateAeAfButton
    {
        get { return (bool)this["ShowUpdateAeAfButton"]; }
        set { this["ShowUpdateAeAfButton"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool ShowCameraSettingsButton
    {
        get { return (bool)this["ShowCameraSettingsButton"]; }
        set { this["ShowCameraSettingsButton"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool NextCameraAuto
    {
        get { return (bool)this["NextCameraAuto"]; }
        set { this["NextCameraAuto"] = value; }
    }

    [DebuggerNonUserCode]
    [UserScopedSetting]
    [DefaultSettingValue("1")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public int TlcInterval
    {
        get { return (int)this["TlcInterval"]; }
        set { this["TlcInterval"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("2")]
    public int DestinationFormat
    {
        get { return (int)this["DestinationFormat"]; }
        set { this["DestinationFormat"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public ExternalTool[] ExternalTools
    {
        get { return (ExternalTool[])this["ExternalTools"]; }
        set { this["ExternalTools"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    public Point PreviewWindowLocation
    {
        get { return (Point)this["PreviewWindowLocation"]; }
        set { this["PreviewWindowLocation"] = value; }
    }

    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    public Size PreviewWindowSize
    {
        get { return (Size)this["PreviewWindowSize"]; }
        set { this["PreviewWindowSize"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Normal")]
    public FormWindowState PreviewWindowState
    {
        get { return (FormWindowState)this["PreviewWindowState"]; }
        set { this["PreviewWindowState"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool PreviewWindowVisible
    {
        get { return (bool)this["PreviewWindowVisible"]; }
        set { this["PreviewWindowVisible"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool UseWindows10Theme
    {
        get { return (bool)this["UseWindows10Theme"]; }
        set { this["UseWindows10Theme"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool Windows10Checked
    {
        get { return (bool)this["Windows10Checked"]; }
        set { this["Windows10Checked"] = value; }
    }

    [SettingsProvider(typeof(CoreSettingsProviderApplication))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool SaveCalibrationProfile
    {
        get { return (bool)this["SaveCalibrationProfile"]; }
        set { this["SaveCalibrationProfile"] = value; }
    }
}
