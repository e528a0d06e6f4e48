/*
 * Internal contract that advances asynchronously to the next resting state and returns a Walk,
 * given a context and a neighborhood.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    internal interface IAmContinuable
    {
        Task<Walk> WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood);
    }
}
