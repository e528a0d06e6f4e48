/*
 * An execution span that also takes the RestingState passed to SetStateMovedTo.
 */
using ElbeRix.Flow.Engine.Runtime.State;

namespace ElbeRix.Flow.Engine.Logging;

public interface IForwardExecutionSpan : IExecutionSpan
{
	void SetStateMovedTo(RestingState state);
}
