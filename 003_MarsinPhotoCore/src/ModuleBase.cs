/*
 * Base Autofac module that registers every class assignable to IService in an assembly. Lifetime,
 * self-registration, property injection and keying come from ServiceMetaAttribute and
 * ServiceKeyAttribute, found on the class or its interfaces.
 */
using System;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Features.Scanning;
using Mars.Common.Options;

namespace Mars.inPhoto.Core
{
    public class ModuleBase : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            RegisterAssemblyServices(builder, GetType().Assembly);
        }

        protected void RegisterAssemblyServices(ContainerBuilder builder, Assembly assembly)
        {
            // The action is added to the scan's activator data, so it runs once for each
            // discovered type with that type passed in, and each type gets its own settings.
            builder.RegisterAssemblyTypes(assembly).AssignableTo<IService>().ActivatorData.ConfigurationActions.Add(ConfigureServiceRegistration);
        }

        private void ConfigureServiceRegistration(Type type, IRegistrationBuilder<Object, ConcreteReflectionActivatorData, SingleRegistrationStyle>  registrationBuilder)
        {
            registrationBuilder.AsImplementedInterfaces();

            if (ServiceMetaAttribute.IsShared(type))
            {
                registrationBuilder.SingleInstance();
            }

            if (ServiceMetaAttribute.IsRegisterSelf(type))
            {
                registrationBuilder.AsSelf();
            }

            if (ServiceMetaAttribute.IsPropertiesAutowired(type))
            {
                registrationBuilder.PropertiesAutowired();
            }

            if (ServiceKeyAttribute.IsKeyed(type))
            {
                var key = ServiceKeyAttribute.GetKey(type);
                var serviceType = ServiceKeyAttribute.GetServiceType(type);
                // Adds a keyed service for serviceType alongside the interface registrations made
                // above.
                registrationBuilder.Keyed(key, serviceType);
            }
        }

        protected void RegisterOptionsPages(ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterAssemblyTypes(assembly).AssignableTo<IOptionPage>().As<IOptionPage>();
        }
    }
}
