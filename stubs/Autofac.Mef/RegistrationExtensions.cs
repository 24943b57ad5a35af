// Stand-in for the Autofac MEF integration's registration extensions, over
// System.ComponentModel.Composition: each export of a catalog's parts becomes an Autofac
// registration of its contract type, and components marked Exported satisfy the parts' imports.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;
using System.Reflection;
using Autofac.Builder;

namespace Autofac.Integration.Mef
{
    public static class RegistrationExtensions
    {
        internal const string ExportsMetadataKey = "Autofac.Integration.Mef.Exports";

        /// <summary>
        /// The parts are composed in one MEF container per catalog, made when the first export is
        /// resolved and disposed with the Autofac container. Exports whose contract type cannot be
        /// found among the part's own types are skipped.
        /// </summary>
        public static void RegisterComposablePartCatalog(this ContainerBuilder builder, ComposablePartCatalog catalog)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            if (catalog == null) throw new ArgumentNullException(nameof(catalog));

            var key = new object();
            builder.Register(c => new CompositionContainer(catalog, new ExportedComponentsProvider(c.Resolve<ILifetimeScope>())))
                .Keyed<CompositionContainer>(key)
                .SingleInstance();

            foreach (var part in catalog.Parts)
            {
                foreach (var export in part.ExportDefinitions)
                {
                    var contractType = FindContractType(part, export);
                    if (contractType == null)
                    {
                        continue;
                    }
                    var exportDefinition = export;
                    var registration = RegistrationBuilder
                        .ForDelegate(contractType, (c, p) => GetExportedValue(c.ResolveKeyed<CompositionContainer>(key), exportDefinition))
                        .As(contractType)
                        .ExternallyOwned();
                    builder.RegisterCallback(cr => cr.Register(registration.CreateRegistration()));
                }
            }
        }

        /// <summary>
        /// Offers the component to the parts of registered catalogs under the contract types given
        /// to the configuration action.
        /// </summary>
        public static IRegistrationBuilder<TLimit, TActivatorData, TSingleRegistrationStyle> Exported<TLimit, TActivatorData, TSingleRegistrationStyle>(
            this IRegistrationBuilder<TLimit, TActivatorData, TSingleRegistrationStyle> registration,
            Action<ExportConfigurationBuilder> configurationAction)
            where TSingleRegistrationStyle : SingleRegistrationStyle
        {
            if (registration == null) throw new ArgumentNullException(nameof(registration));
            if (configurationAction == null) throw new ArgumentNullException(nameof(configurationAction));

            var configuration = new ExportConfigurationBuilder();
            configurationAction(configuration);
            var contracts = registration.RegistrationData.Metadata.TryGetValue(ExportsMetadataKey, out var existing)
                ? ((IEnumerable<Type>) existing).Concat(configuration.ContractTypes).ToArray()
                : configuration.ContractTypes.ToArray();
            return registration.WithMetadata(ExportsMetadataKey, contracts);
        }

        /// <summary>
        /// The MEF container decides whether the part is shared, as its creation policy says.
        /// </summary>
        private static object GetExportedValue(CompositionContainer container, ExportDefinition exportDefinition)
        {
            var import = new ImportDefinition(e => e == exportDefinition, exportDefinition.ContractName, ImportCardinality.ExactlyOne, false, false);
            return container.GetExports(import).Single().Value;
        }

        /// <summary>
        /// Looks for the type whose MEF type identity the export names among the part type, its
        /// base types and interfaces, and the type of the exporting member.
        /// </summary>
        private static Type FindContractType(ComposablePartDefinition part, ExportDefinition export)
        {
            if (!export.Metadata.TryGetValue(CompositionConstants.ExportTypeIdentityMetadataName, out var identity) || identity == null)
            {
                return null;
            }

            var candidates = new List<Type>();
            AddWithBaseTypes(candidates, ReflectionModelServices.GetPartType(part).Value);
            foreach (var member in ReflectionModelServices.GetExportingMember(export).GetAccessors())
            {
                var property = member as PropertyInfo;
                if (property != null) AddWithBaseTypes(candidates, property.PropertyType);
                var method = member as MethodInfo;
                if (method != null) AddWithBaseTypes(candidates, method.ReturnType);
                var field = member as FieldInfo;
                if (field != null) AddWithBaseTypes(candidates, field.FieldType);
            }
            return candidates.FirstOrDefault(t => AttributedModelServices.GetTypeIdentity(t) == (string) identity);
        }

        private static void AddWithBaseTypes(List<Type> types, Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                types.Add(t);
            }
            types.AddRange(type.GetInterfaces());
        }
    }
}
