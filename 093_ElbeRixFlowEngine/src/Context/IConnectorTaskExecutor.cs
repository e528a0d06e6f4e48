/*
 * Runs a connector task, identified by task id and connector name, for a workflow version with
 * trinket-space arguments. It returns named trinkets and accepts a cancellation token.
 */
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
	public interface IConnectorTaskExecutor
	{
		Task<IEnumerable<NamedTrinket>> ExecuteAsync(
			IExecutionContext runtimeContext,
			Guid workflowIdentity, 
			Guid workflowVersion, 
			string connectorTaskId, 
			string connectorName,
			string designerLabel,
			ITrinketSpace arguments,
			CancellationToken cancellationToken);
	}
}
