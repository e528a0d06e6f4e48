/*
 * Connector contract holding an Assembly that callers can read and replace.
 */
using System.Reflection;

namespace Elberix.Connector.Service.Core.Startup
{
    public interface IAssemblyBasedConnector
    {
        Assembly Assembly { get; set; }
    }
}
