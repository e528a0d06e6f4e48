/*
 * Runs a named connector task inside an execution context. It takes the workflow identity and
 * version, the arguments as a trinket space and a time measurement, and returns named trinkets.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Context
{
    public interface IConnectorTaskExecutor
    {
		IEnumerable<NamedTrinket> Execute(IExecutionContext runtimeContext, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, string connectorName, ITrinketSpace arguments, TimeMeasurement measurement);
    }
}
