/*
 * An execution span that can asynchronously store a subworkflow's ExecutionId.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Engine.Logging;

public interface IStartSubworkflowSpan : IExecutionSpan
{
	ValueTask StoreExecution(ExecutionId subworkflowExecutionId);
}
