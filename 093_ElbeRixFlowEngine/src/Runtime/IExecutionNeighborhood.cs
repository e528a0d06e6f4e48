/*
 * Extends the read-only neighborhood in two ways. It can start a new track from a handover trail
 * of step instances, with trinkets, an execution id and a used-trinket finder. It can also report
 * whether executions were spawned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IExecutionNeighborhood : IReadOnlyExecutionNeighborhood
    {
        Task CreateNewTrack(IEnumerable<WorkflowStepInstance> handoverTrail, 
                            ITrinketSpace trinkets,
                            Guid executionId,
                            UsedTrinketsFinder usedTrinketsFinder);

        bool HasSpawnedExecutions();
    }
}
