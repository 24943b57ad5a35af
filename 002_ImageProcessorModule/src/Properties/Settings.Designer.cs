using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;

namespace ImageProcessorModule.Properties;

/// <summary>
/// The module's settings, kept by IPMSettingsProvider in the module's own store. Crop defaults are
/// those of ID photos (3:4); the object algorithm sets its own on selection.
/// </summary>
[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
public sealed class Settings : ApplicationSettingsBase
{
    private static Settings defaultInstance = (Settings)Synchronized(new Settings());

    public static Settings Default => defaultInstance;

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool ApplyCropSettings
    {
        get { return (bool)this["ApplyCropSettings"]; }
        set { this["ApplyCropSettings"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("3")]
    public decimal WidthRatio
    {
        get { return (decimal)this["WidthRatio"]; }
        set { this["WidthRatio"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("4")]
    public decimal HeightRatio
    {
        get { return (decimal)this["HeightRatio"]; }
        set { this["HeightRatio"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("40")]
    public int ZoomV2
    {
        get { return (int)this["ZoomV2"]; }
        set { this["ZoomV2"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("40")]
    public int VerticalOffsetV2
    {
        get { return (int)this["VerticalOffsetV2"]; }
        set { this["VerticalOffsetV2"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("50")]
    public int HorizontalOffsetV2
    {
        get { return (int)this["HorizontalOffsetV2"]; }
        set { this["HorizontalOffsetV2"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int FrameEffect
    {
        get { return (int)this["FrameEffect"]; }
        set { this["FrameEffect"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("20")]
    public uint RoundedCornerRad
    {
        get { return (uint)this["RoundedCornerRad"]; }
        set { this["RoundedCornerRad"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("White")]
    public Color RoundedCornerBackground
    {
        get { return (Color)this["RoundedCornerBackground"]; }
        set { this["RoundedCornerBackground"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool ShowFaceRectangle
    {
        get { return (bool)this["ShowFaceRectangle"]; }
        set { this["ShowFaceRectangle"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool ShowFaceCenter
    {
        get { return (bool)this["ShowFaceCenter"]; }
        set { this["ShowFaceCenter"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool ConvertToGrayscale
    {
        get { return (bool)this["ConvertToGrayscale"]; }
        set { this["ConvertToGrayscale"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int Brightness
    {
        get { return (int)this["Brightness"]; }
        set { this["Brightness"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int Contrast
    {
        get { return (int)this["Contrast"]; }
        set { this["Contrast"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("1")]
    public float Gamma
    {
        get { return (float)this["Gamma"]; }
        set { this["Gamma"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int Sharpness
    {
        get { return (int)this["Sharpness"]; }
        set { this["Sharpness"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool ApplyChromakey
    {
        get { return (bool)this["ApplyChromakey"]; }
        set { this["ApplyChromakey"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("Green")]
    public string ChromakeyColor
    {
        get { return (string)this["ChromakeyColor"]; }
        set { this["ChromakeyColor"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("530")]
    public int ChromakeyLowerBound
    {
        get { return (int)this["ChromakeyLowerBound"]; }
        set { this["ChromakeyLowerBound"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("600")]
    public int ChromakeyUpperBound
    {
        get { return (int)this["ChromakeyUpperBound"]; }
        set { this["ChromakeyUpperBound"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("120")]
    public int ChromakeyGain
    {
        get { return (int)this["ChromakeyGain"]; }
        set { this["ChromakeyGain"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0")]
    public int ChromakeyBackground
    {
        get { return (int)this["ChromakeyBackground"]; }
        set { this["ChromakeyBackground"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("White")]
    public Color ChromakeyBackgroundCustomColor
    {
        get { return (Color)this["ChromakeyBackgroundCustomColor"]; }
        set { this["ChromakeyBackgroundCustomColor"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("")]
    public string ChromakeyBackgroundCustomImage
    {
        get { return (string)this["ChromakeyBackgroundCustomImage"]; }
        set { this["ChromakeyBackgroundCustomImage"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("False")]
    public bool UseMagicWand
    {
        get { return (bool)this["UseMagicWand"]; }
        set { this["UseMagicWand"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("White")]
    public Color MagicWandColor1
    {
        get { return (Color)this["MagicWandColor1"]; }
        set { this["MagicWandColor1"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("LightGray")]
    public Color MagicWandColor2
    {
        get { return (Color)this["MagicWandColor2"]; }
        set { this["MagicWandColor2"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("30")]
    public uint MagicWandThreshold
    {
        get { return (uint)this["MagicWandThreshold"]; }
        set { this["MagicWandThreshold"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("10")]
    public uint MagicWandBrushSize
    {
        get { return (uint)this["MagicWandBrushSize"]; }
        set { this["MagicWandBrushSize"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    public Point ProcessingWindowLocation
    {
        get { return (Point)this["ProcessingWindowLocation"]; }
        set { this["ProcessingWindowLocation"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("0, 0")]
    public Point MagicWandWindowLocation
    {
        get { return (Point)this["MagicWandWindowLocation"]; }
        set { this["MagicWandWindowLocation"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool ResizingEnabled
    {
        get { return (bool)this["ResizingEnabled"]; }
        set { this["ResizingEnabled"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("300, 400")]
    public Size ResultSize
    {
        get { return (Size)this["ResultSize"]; }
        set { this["ResultSize"] = value; }
    }

    [SettingsProvider(typeof(IPMSettingsProvider))]
    [UserScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("True")]
    public bool EnlargeEnabled
    {
        get { return (bool)this["EnlargeEnabled"]; }
        set { this["EnlargeEnabled"] = value; }
    }
}
