/*
 * Evaluates data nodes against one input and context, yielding one result-or-failure per node;
 * DataNodeExecutor runs all of them concurrently.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Context
{
	public interface IDataNodeExecutor
	{
		Task<IReadOnlyList<ResultOrFailure<ITrinketSpace, WorkflowFailure>>> Run(
			IEnumerable<DataNode> nodes, ITrinketSpace input, IExecutionContext context, CreationType creationType, IWalkLogger logger);
	}
}
