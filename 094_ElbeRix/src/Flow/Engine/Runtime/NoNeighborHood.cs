/*
 * A neighborhood for an execution that has no parallel tracks. Both creating a track and joining
 * tracks throw ProgrammerSanityException, so any step that tries to fork or join fails at once.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class NoNeighborHood : IExecutionNeighborhood, IReadOnlyExecutionNeighborhood
    {
        public void CreateNewTrack(IEnumerable<WorkflowStepInstance> handoverTrail, ITrinketSpace trinkets, Guid executionId)
        {
            throw new ProgrammerSanityException("Cannot create new tracks here.");
        }

        public bool IsEverybodyElseFinished(out ITrinketSpace trinkets)
        {
            throw new ProgrammerSanityException("Cannot join tracks here.");
        }
    }
}
