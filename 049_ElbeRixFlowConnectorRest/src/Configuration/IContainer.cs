/*
 * Holds nested operation containers and operations, and through IHttpHeaders also its own four
 * header groups.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public interface IContainer : IHttpHeaders
    {
        List<OperationContainer> Containers { get; set; }

        List<Operation> Operations { get; set; }
    }
}
