// Stand-in for the Autofac MEF integration's export provider: hands MEF parts the Autofac
// components that were marked Exported, resolved from the container on demand.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Autofac.Core;

namespace Autofac.Integration.Mef
{
    /// <summary>
    /// Answers MEF imports from registrations that carry export contract metadata: each contract
    /// whose name and type identity satisfy the import gives an export that resolves the component
    /// from the scope when read.
    /// </summary>
    internal class ExportedComponentsProvider : ExportProvider
    {
        private readonly ILifetimeScope scope;

        public ExportedComponentsProvider(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        protected override IEnumerable<Export> GetExportsCore(ImportDefinition definition, AtomicComposition atomicComposition)
        {
            foreach (var registration in scope.ComponentRegistry.Registrations)
            {
                if (!registration.Metadata.TryGetValue(RegistrationExtensions.ExportsMetadataKey, out var contracts))
                {
                    continue;
                }
                foreach (var contractType in (IEnumerable<Type>) contracts)
                {
                    var exportDefinition = new ExportDefinition(
                        AttributedModelServices.GetContractName(contractType),
                        new Dictionary<string, object>
                        {
                            { CompositionConstants.ExportTypeIdentityMetadataName, AttributedModelServices.GetTypeIdentity(contractType) }
                        });
                    if (definition.IsConstraintSatisfiedBy(exportDefinition))
                    {
                        var component = registration;
                        yield return new Export(exportDefinition, () => scope.ResolveComponent(component, Enumerable.Empty<Parameter>()));
                    }
                }
            }
        }
    }
}
