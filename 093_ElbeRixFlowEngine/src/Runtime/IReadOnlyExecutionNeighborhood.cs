/*
 * Reports asynchronously, as an EverybodyFinishedState, whether everybody else is finished.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IReadOnlyExecutionNeighborhood
    {
        Task<EverybodyFinishedState> IsEverybodyElseFinished();
    }
}
