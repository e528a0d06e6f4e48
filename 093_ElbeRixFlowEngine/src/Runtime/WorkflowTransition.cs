/*
 * Describes where a workflow goes after a step. A transition holds a destination step, or none for
 * a null transition, plus optional new trinkets and any new tracks to start. Each new track has a
 * trail of step instances and an execution identity. WorkflowTransitionOrFailure lets step code
 * return either a transition or a WorkflowFailure through implicit conversions.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime
{
    internal class WorkflowTrackStart
    {
        public WorkflowTrackStart(IEnumerable<WorkflowStepInstance> trail, System.Guid executionIdentity)
        {
            ExecutionIdentity = executionIdentity;
            // Copies the trail into an array so later changes to the source sequence do not alter
            // the recorded track.
            Trail = trail.ToArray();
        }

        public System.Guid ExecutionIdentity { get; private set; }

        public IEnumerable<WorkflowStepInstance> Trail { get; private set; }
    }


    public class WorkflowTransition
    {
        internal WorkflowTransition(WorkflowStep destinationOrNull, IReadOnlyDictionary<string, Trinket> newTrinkets)
        {
            Destination = destinationOrNull;
            NewTrinkets = newTrinkets;
        }

        /// <summary>
        /// On this path NewTrinkets is null rather than an empty dictionary, which is what To and
        /// the parameterless NullTransition produce.
        /// </summary>
        internal WorkflowTransition(WorkflowStep destinationOrNull)
        {
            Destination = destinationOrNull;
            NewTrinkets = null;
        }

        internal static WorkflowTransition To(WorkflowStep step) => new WorkflowTransition(step);

        internal static WorkflowTransition NullTransition() => new WorkflowTransition(null);

        private readonly List<WorkflowTrackStart> newTracks = new List<WorkflowTrackStart>();

        /// <summary>
        /// Adds to this same instance and returns it, so calls can be chained after To or
        /// NullTransition; the transition is mutated, not copied.
        /// </summary>
        internal WorkflowTransition WithNewTrack(IEnumerable<WorkflowStepInstance> trail, System.Guid executionIdentity)
        {
            newTracks.Add(new WorkflowTrackStart(trail, executionIdentity));
            return this;
        }

        internal WorkflowTransition WithNewTracks(IEnumerable<WorkflowTrackStart> tracks)
        {
            newTracks.AddRange(tracks);
            return this;
        }

        /// <summary>
        /// Exposes the live list, so tracks added later show up when the property is enumerated
        /// again.
        /// </summary>
        internal IEnumerable<WorkflowTrackStart> NewTracks => newTracks;


        internal static WorkflowTransition NullTransition(IReadOnlyDictionary<string, Trinket> newTrinkets) 
            => new WorkflowTransition(null, newTrinkets);

        public bool IsNullTransition => Destination == null;

        public WorkflowStep Destination { get; private set; }

        public IReadOnlyDictionary<string, Trinket> NewTrinkets { get; private set; }
    }


    public class WorkflowTransitionOrFailure : ResultOrFailure<WorkflowTransition, WorkflowFailure>
    {
        public WorkflowTransitionOrFailure(WorkflowTransition transition) : base(transition)
        {
        }

        public WorkflowTransitionOrFailure(WorkflowFailure failure) 
            : base(failure)
        {
        }

        public static implicit operator WorkflowTransitionOrFailure(WorkflowTransition transition) 
            => new WorkflowTransitionOrFailure(transition);

        public static implicit operator WorkflowTransitionOrFailure(WorkflowFailure error)
            => new WorkflowTransitionOrFailure(error);

        public WorkflowTransition Transition => Result;

        public bool IsTransition => IsSuccess;
    }
}
