using System.Reflection;

namespace Elberix.Connector.Service.Core.Startup
{
    /// <summary>
    /// Connector that can be resolved using an assembly.
    /// </summary>
    public class AssemblyBasedConnector : IAssemblyBasedConnector
    {
        /// <summary>
        ///     Gets or sets the assembly.
        /// </summary>
        public Assembly Assembly { get; set; }
    }
}
