/*
 * A disposable span that can be failed with either an exception or a WorkflowFailure.
 */
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Logging;

public interface IExecutionSpan : IDisposable
{
	void Fail(Exception ex);
	void Fail(WorkflowFailure failure);
}
