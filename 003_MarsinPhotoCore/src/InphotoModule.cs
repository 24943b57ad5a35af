/*
 * Autofac module for the concrete application. It registers the application's own IService types,
 * the ApplicationInformation instance, an activation-parameters factory, the camera list and
 * application controller as singletons, and the image processors. In console mode it adds
 * registrations for the scheduler, file name provider and state manager. The camera list and
 * controller types come from the generic arguments, so each application picks its own
 * implementations.
 */
using System;
using System.Reactive.Concurrency;
using Autofac;
using Autofac.Integration.Mef;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    using System.ComponentModel.Composition.Hosting;
    using ActivationLib;

    public class InphotoModule<TCameraList, TApplicationController> : ModuleBase
        where TCameraList : ICameraList
        where TApplicationController : IApplicationController
    {
        protected ApplicationInformation applicationInformation;

        public InphotoModule(ApplicationInformation applicationInformation)
        {
            this.applicationInformation = applicationInformation;
        }

        protected override void Load(ContainerBuilder builder)
        {
            // CoreModule scans the core assembly; this one scans the application's assembly.
            RegisterAssemblyServices(builder, typeof(TApplicationController).Assembly);
            builder.RegisterInstance(this.applicationInformation);
            RegisterActivation(builder);
            builder.RegisterType<TCameraList>().As<ICameraList>().SingleInstance();            
            // Both service names resolve to the same single controller object.
            builder.RegisterType<TApplicationController>().As<IApplicationController>().AsSelf().SingleInstance().PropertiesAutowired();                                    
            RegisterImageProcessors(builder);            
            if (applicationInformation.IsCli)
            {
                // No window: work runs on the calling thread, the file is named by /SaveAs, and an
                // exit request ends the console run.
                builder.RegisterInstance(ImmediateScheduler.Instance).As<IScheduler>();
                builder.RegisterType<Cli.ConsoleFileNameProvider>().As<IFileNameProvider>();
                builder.RegisterType<Cli.ConsoleApplication>().AsSelf().As<IApplicationStateManager>().SingleInstance().PropertiesAutowired();
            }
        }
        
        private static void RegisterImageProcessors(ContainerBuilder builder)
        {            
            builder.RegisterType<ImageProcessorModule.IDImageProcessorService>().As<IImageProcessorService>();
            builder.RegisterType<ImageProcessorModule.ObjectImageProcessorService>().As<IImageProcessorService>();
            // Loads MEF parts from every file matching *Processing.dll in ".". That path is
            // relative to the process working directory, which need not be the executable's
            // folder.
            builder.RegisterComposablePartCatalog(new DirectoryCatalog(".", "*Processing.dll"));

            // Registers a factory rather than a service: each call resolves every
            // IImageProcessorService, lets ImageProcessorFactory pick one, and injects its unset
            // properties. The outer lambda resolves IComponentContext because Autofac does not
            // allow the context passed to a registration delegate to be used after that delegate
            // returns.
            builder.Register<Func<IImageProcessorService>>(c =>
            {
                var cc = c.Resolve<IComponentContext>();
                return () =>
                {
                    var factory = new ImageProcessorFactory(cc.Resolve<System.Collections.Generic.IEnumerable<IImageProcessorService>>());                    
                    var processorService = factory.Create();
                    return cc.InjectUnsetProperties(processorService);
                };
            });
            builder.RegisterType<DpiSettingsService>().As<IDpiSettings>().Exported(e => e.As<IDpiSettings>());            
        }

        private static void RegisterActivation(ContainerBuilder builder)
        {
            builder.RegisterInstance(new Func<ActivationParams>(CreateActivationParams));
        }

        /// <summary>
        /// Builds a new parameters object from fixed endpoints and strings each time the registered
        /// factory is invoked; Bootstrapper.CheckProtection invokes it once per check.
        /// </summary>
        private static ActivationParams CreateActivationParams()
        {
            return new ActivationParams(new[]
            {
                "https://activate.example/inphoto/",
                "http://activation.example/inphoto/"
            },
            "http://activate.example/inphoto/", "request", "ACTIVATION_KEY_PLACEHOLDER");
        }
    }
}
