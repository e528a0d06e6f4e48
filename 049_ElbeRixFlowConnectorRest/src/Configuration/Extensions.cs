/*
 * Flattens a tree of operation containers by recursion. For a root holding A (with child A1) and
 * B, GetAllContainers returns A, B, A1 and never the root itself. GetAllOperations puts the root's
 * own operations first, then those of each child subtree in depth-first order.
 */
using System.Collections.Generic;
using ClassBuilder;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    internal static class Extensions
    {
        internal static IEnumerable<OperationContainer> GetAllContainers(this OperationContainer operationContainer)
        {
            var ret = new List<OperationContainer>();
            ret.AddRange(operationContainer.Containers);
            foreach (var cont in operationContainer.Containers)
            {
                ret.AddRange(GetAllContainers(cont));
            }

            return ret;
        }

        internal static List<Operation> GetAllOperations(this OperationContainer cont)
        {
            var ret = new List<Operation>();
            ret.AddRange(cont.Operations);
            foreach (var operationContainer in cont.Containers)
            {
                ret.AddRange(GetAllOperations(operationContainer));
            }

            return ret;
        }
    }
}
