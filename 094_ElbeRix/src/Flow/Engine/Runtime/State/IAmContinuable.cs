/*
 * Internal contract that advances an execution to its next resting state, given a context and a
 * neighborhood, and returns a Walk.
 */
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    internal interface IAmContinuable
    {
        Walk WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood);
    }
}
