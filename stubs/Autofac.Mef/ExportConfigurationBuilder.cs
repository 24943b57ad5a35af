// Stand-in for the Autofac MEF integration's ExportConfigurationBuilder: collects the contract
// types under which an Autofac component is offered to MEF parts.
using System;
using System.Collections.Generic;

namespace Autofac.Integration.Mef
{
    public class ExportConfigurationBuilder
    {
        internal List<Type> ContractTypes { get; } = new List<Type>();

        public ExportConfigurationBuilder As<TContract>()
        {
            ContractTypes.Add(typeof(TContract));
            return this;
        }
    }
}
