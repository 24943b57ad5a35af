namespace Mars.inPhoto.Wdm.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.inPhoto.Wdm.WdmSettingsProvider))]
        public int CameraCheckInterval {
            get {
                return ((int)(this["CameraCheckInterval"]));
            }
            set {
                this["CameraCheckInterval"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("640, 480")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.inPhoto.Wdm.WdmSettingsProvider))]
        public global::System.Drawing.Size FrameSize {
            get {
                return ((global::System.Drawing.Size)(this["FrameSize"]));
            }
            set {
                this["FrameSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.inPhoto.Wdm.WdmSettingsProvider))]
        public global::System.Drawing.Size SnapshotSize {
            get {
                return ((global::System.Drawing.Size)(this["SnapshotSize"]));
            }
            set {
                this["SnapshotSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.inPhoto.Wdm.WdmSettingsProvider))]
        public bool UseVideoForCapture {
            get {
                return ((bool)(this["UseVideoForCapture"]));
            }
            set {
                this["UseVideoForCapture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.inPhoto.Wdm.WdmSettingsProvider))]
        public bool UseNativeCameraFormatDialog {
            get {
                return ((bool)(this["UseNativeCameraFormatDialog"]));
            }
            set {
                this["UseNativeCameraFormatDialog"] = value;
            }
        }
    }
}
