/*
 * Neighborhood for executions that cannot branch into parallel tracks. It reports no spawned
 * executions. Any attempt to create a track or to check the others for a join throws
 * ProgrammerSanityException.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Framework;
    using Model;
    using Step;

    public class NoNeighborHood : IExecutionNeighborhood
    {
        public Task CreateNewTrack(IEnumerable<WorkflowStepInstance> handoverTrail, ITrinketSpace trinkets,
            Guid executionId,UsedTrinketsFinder contextUsedTrinketsFinder)
        {
            throw new ProgrammerSanityException("Cannot create new tracks here.");
        }

        public bool HasSpawnedExecutions() => false;

        public Task<EverybodyFinishedState> IsEverybodyElseFinished()
        {
            throw new ProgrammerSanityException("Cannot join tracks here.");
        }
    }
}
