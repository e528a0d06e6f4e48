/*
 * Returns a list of extra assemblies for the user interface.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Elberix.Connector.Service.Core.Shared
{
    public interface IAdditionalUIAssembliesProvider
    {
        public List<Assembly> AdditionalAssemblies();
    }
}
