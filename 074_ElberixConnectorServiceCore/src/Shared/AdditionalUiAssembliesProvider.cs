/*
 * Supplies no extra assemblies: each call returns a new, empty list.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.AspNetCore.Components;

namespace Elberix.Connector.Service.Core.Shared
{
    internal class AdditionalUiAssembliesProvider : IAdditionalUIAssembliesProvider
    {
        public List<Assembly> AdditionalAssemblies()
        {

            return new List<Assembly>();
        }
    }
}
