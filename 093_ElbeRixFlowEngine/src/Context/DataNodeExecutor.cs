/*
 * Evaluates a set of data nodes against the same input, context and creation type concurrently. It
 * returns one result-or-failure per node once all of them have completed.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
	public class DataNodeExecutor : IDataNodeExecutor
	{
		public async Task<IReadOnlyList<ResultOrFailure<ITrinketSpace, WorkflowFailure>>> Run(
			IEnumerable<DataNode> nodes, ITrinketSpace input, IExecutionContext context, CreationType creationType, IWalkLogger logger)
		{
			// Task.WhenAll keeps results in the order of the nodes. An exception thrown by any
			// node's Output faults the whole returned task.
			return await Task.WhenAll(
				nodes.Select(s => s.Output(input, context, creationType, logger)));
		}

	}
}
