/*
 * An execution span that also records a step walk output together with the step it advanced to.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Logging;

public interface IAdvanceExecutionStepSpan : IExecutionSpan
{
	void RecordStepWalkOutput(IStepWalkOutput output, WorkflowStep advancedToStep);
}
