using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Gives a running track access to its sibling tracks.
    /// </summary>
    public interface IExecutionNeighborhood : IReadOnlyExecutionNeighborhood
    {
        /// <summary>
        /// Erstellt einen neuen Track
        /// </summary>
        /// <param name="handoverTrail">den aktuellen Step, der als Nachfolger die ausgehenden Tracks hat.</param>
        /// <param name="trinkets">wird benutzt, um die Variablen im Track zu haben</param>
        void CreateNewTrack(IEnumerable<WorkflowStepInstance> handoverTrail, ITrinketSpace trinkets, System.Guid executionId);
    }
}
