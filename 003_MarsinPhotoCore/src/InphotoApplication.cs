/*
 * Wires an inPhoto application into an Autofac container and runs it. Run registers the core
 * module, then the application module built from a freshly initialized ApplicationInformation,
 * then modules added through AddModule, the icon and the bootstrapper type. It then builds the
 * container and runs the resolved bootstrapper. Subclasses supply the protection code and icon and
 * may override the product type, module settings or application module. IsCli and AllowUIwithCli
 * take effect only if set before Run, since they are copied when the application information is
 * created.
 */
using Mars.Common.Processing;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Drawing;
    using ActivationLib;
    using Autofac;
    using Autofac.Core;
    using Autofac.Integration.Mef;
    using Mars.Common;
    using Mars.Common.Options;
    using Mars.inPhoto.Core.Services;
    using Mars.inPhoto.Core.Processing;

    /// <summary>
    /// This class default bootstrap logic for inPhoto applications
    /// </summary>
    
    public abstract class InphotoApplication<TCameraList, TApplicationController> : IApplication 
        where TCameraList : ICameraList 
        where TApplicationController : IApplicationController
    {
        private const string DefaultName = "inPhoto";
        private readonly DeviceType deviceType;
        private readonly string name;
        private readonly List<IModule> modules = new List<IModule>();



        protected InphotoApplication(DeviceType deviceType) : this(deviceType, DefaultName) {}

        protected InphotoApplication(DeviceType deviceType, string name)
        {
            this.name = name;
            this.deviceType = deviceType;
        }

        public bool IsCli { get; set; }
        public bool AllowUIwithCli { get; set; }

        public void Run<TBootstrapper>(string[] args)
        where TBootstrapper : IBootstrapper
        {
            var builder = new ContainerBuilder();
            // Custom modules are registered after the defaults. In Autofac the last registration
            // of a service becomes its default, so they can replace core registrations.
            RegisterDefaultModules(builder, args);
            RegisterCustomModules(builder);
            builder.RegisterInstance(GetAppIcon()).AsSelf();
            builder.RegisterType<TBootstrapper>().As<IBootstrapper>().SingleInstance();
            builder.Build().Resolve<IBootstrapper>().Run();
        }

        private void RegisterDefaultModules(ContainerBuilder builder, string[] args)
        {
            builder.RegisterModule(new CoreModule(args));
            builder.RegisterModule(CreateAppModule());
        }

        private void RegisterCustomModules(ContainerBuilder builder)
        {
            foreach (var module in modules)
            {
                builder.RegisterModule(module);
            }
        }

        /// <summary>
        /// Only modules added before Run are registered; ones added later are ignored.
        /// </summary>
        public void AddModule(IModule module) 
        {
            modules.Add(module);
        }

        protected virtual InphotoModule<TCameraList, TApplicationController> CreateAppModule()
        {
            return new InphotoModule<TCameraList, TApplicationController>(GetAppInfo());
        }

        /// <summary>
        /// Each call creates a new ApplicationInformation and reinitializes the global AppInfo and
        /// settings provider.
        /// </summary>
        protected ApplicationInformation GetAppInfo()
        {
            var appInfo = new ApplicationInformation(name, deviceType, GetProductType(), IsCli, AllowUIwithCli, GetAppCode(), GetModulesSettings());
            appInfo.Initialize();
            return appInfo;
        }
        
        protected virtual ModuleAppSettings[] GetModulesSettings()
        {
            var result = new List<ModuleAppSettings>
            {
                new Mars.inPhoto.Core.Profiles.CoreModuleAppSettings(),
                new ImageProcessorModule.IMPModuleAppSettings(),                
                new Mars.Common.Profiles.CommonModuleAppSettings(),
                new Mars.inPhoto.Voice.VoiceModuleAppSettings(),                
                new BackgroundCorrection.BackgroundCorrectionAppSettings()
            };            
            // The ISO processing settings are optional. Type.GetType returns null when that
            // assembly cannot be found, and the list then holds only the five fixed entries.
            var isoImageProcessingModule = Type.GetType("IsoImageProcessing.IsoImageProcessingModuleAppSettings, IsoImageProcessing");
            
            if (isoImageProcessingModule != null)
            {
                result.Add((ModuleAppSettings)Activator.CreateInstance(isoImageProcessingModule));
            }
            return result.ToArray();
        }

        protected virtual ProductType GetProductType()
        {
            return ProductType.InphotoPS;
        }
        
        protected abstract byte GetAppCode();

        protected abstract Icon GetAppIcon();
    }    
}
