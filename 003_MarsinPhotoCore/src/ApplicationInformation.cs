/*
 * Holds the startup description of an application (name, device and product type, console flags,
 * protection code, per-module settings) and pushes it into the shared AppInfo and
 * CoreSettingsProvider statics. The constructor only stores values. Nothing global changes until
 * Initialize is called, and Initialize runs InitAppInfo before InitSettings.
 */
using System.Collections.Generic;
using Mars.Common;
using Mars.Common.ComponentModel;
using Mars.Common.Profiles;
using System.Linq;

namespace Mars.inPhoto.Core
{
    public class ApplicationInformation
    {
        private readonly string name;

        public DeviceType DeviceType { get; private set; }
        public ProductType ProductType { get; private set; }
        
        public bool IsCli { get; private set; }
        public bool AllowUIwithCli { get; private set; }
        public byte ProtectionCode { get; private set; }
        public IEnumerable<string> ConfigFiles { get; private set; }
        public ModuleAppSettings[] ModulesSettings { get; private set; }

        public ApplicationInformation(string name, DeviceType deviceType, ProductType productType, bool isCli, bool allowUIwithCli, byte protectionCode, ModuleAppSettings[] modulesSettings)
        {            
            this.ProtectionCode = protectionCode;
            this.ProductType = productType;
            this.DeviceType = deviceType;
            this.IsCli = isCli;
            this.AllowUIwithCli = allowUIwithCli;
            this.ModulesSettings = modulesSettings;
            this.name = name;
        }

        /// <summary>
        /// InphotoApplication.GetAppInfo calls this right after construction. Until then AppInfo
        /// and CoreSettingsProvider hold none of these values.
        /// </summary>
        internal void Initialize()
        {
            InitAppInfo();
            InitSettings();
        }

        private void InitSettings()
        {
            CoreSettingsProvider.Init(ModulesSettings);
        }

        private void InitAppInfo()
        {            
            // ConfigFiles is always empty here, so AppInfo.Init receives a zero-length array.
            ConfigFiles = Enumerable.Empty<string>();
            AppInfo.Init(name, DeviceType, ProductType, IsCli, ConfigFiles.ToArray());
            AppInfo.LoadCustomizedStrings();
        }                
    }
}
