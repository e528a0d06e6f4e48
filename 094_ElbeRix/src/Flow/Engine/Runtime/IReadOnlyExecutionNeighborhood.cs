// ReSharper disable UnusedParameter.Global

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IReadOnlyExecutionNeighborhood
    {
        /// <summary>
        /// Returns a Boolean, and any implementation must assign the out trinkets before returning.
        /// </summary>
        bool IsEverybodyElseFinished(out ITrinketSpace trinkets);
    }
}
