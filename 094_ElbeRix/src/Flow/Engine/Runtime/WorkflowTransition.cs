namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Model;
    using _ = Resources.strings;

    /// <summary>
    /// Contains information necessary to move from one step of a <see cref="Workflow"/> to the next 
    /// step.
    /// </summary>
    public class WorkflowTransition
    {
        /// <summary>
        /// Callers should pass null for newTrinkets when nothing changes, because NewTrinkets
        /// treats null as no change.
        /// </summary>
        internal WorkflowTransition(WorkflowStep destinationOrNull, IDictionary<string, Trinket> newTrinkets)
        {
            this.Destination = destinationOrNull;
            this.NewTrinkets = newTrinkets;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTransition"/> class and signals that the workflow should continue.
        /// </summary>
        /// <param name="destinationOrNull">The destination <see cref="WorkflowStep"/> where the 
        /// execution of the workflow should continue. This property can be <c>null</c>; a <c>null</c> value signals that the calling
        /// <see cref="Workflow"/> should remain at the current step. In the context of a <see cref="Machine"/>, this could be used, for example,
        /// to inform the machine user that the transition is not allowed and that the machine should wait for valid input.</param>
        internal WorkflowTransition(WorkflowStep destinationOrNull)
        {
            this.Destination = destinationOrNull;
            this.NewTrinkets = null;
        }

        internal static WorkflowTransition To(WorkflowStep step)
        {
            return new WorkflowTransition(step);
        }

        /// <summary>
        /// Instantiates a transition that stays on the current step and does not manipulate the trinket space.
        /// </summary>
        /// <returns>A <see cref="WorkflowTransition"/> instance.</returns>
        internal static WorkflowTransition NullTransition()
        {
            return new WorkflowTransition(null);
        }

        /// <summary>
        /// Starts empty, so NewTracks is never null. The With methods add to this list on the same
        /// instance and never to a copy.
        /// </summary>
        private List<WorkflowTrackStart> newTracks = new List<WorkflowTrackStart>();

        /// <summary>
        /// Adds a new track start.
        /// </summary>
        /// <param name="trail">The the step trail that represents the structure of the new track.</param>
        /// <param name="executionIdentity">The unique identifier of the new track.</param>
        /// <returns>A <see cref="WorkflowTransition"/> instance.</returns>
        internal WorkflowTransition WithNewTrack(IEnumerable<Step.WorkflowStepInstance> trail, Guid executionIdentity)
        {
            // Tracks keep the order they were added in. A repeated execution identity is not
            // rejected.
            newTracks.Add(new WorkflowTrackStart(trail, executionIdentity));
            return this;
        }

        /// <summary>
        /// Adds new tracks to start.
        /// </summary>
        /// <param name="tracks">Descriptions of the tracks to start.</param>
        /// <returns>A <see cref="WorkflowTransition"/> instance.</returns>
        internal WorkflowTransition WithNewTracks(IEnumerable<WorkflowTrackStart> tracks)
        {
            // The sequence is enumerated right away; a null sequence throws ArgumentNullException.
            newTracks.AddRange(tracks);
            return this;
        }

        /// <summary>
        /// Gets a collection of tracks to start later, such as parallel execution paths. This defaults to an empty collection.
        /// </summary>
        /// <value>
        /// Representations of tracks to start later.
        /// </value>
        /// <remarks>
        /// Each entry holds the unique identifier of the new track and the step trail that composes it.
        /// </remarks>
        internal IEnumerable<WorkflowTrackStart> NewTracks
        {
            get
            {
                // Returns the live list itself, so a caller that casts it back to a List could
                // change the tracks of this transition.
                return newTracks;
            }
        }

        /// <summary>
        /// Stays on the current step but still writes the given trinkets, unlike the overload with
        /// no arguments.
        /// </summary>
        internal static WorkflowTransition NullTransition(IDictionary<string, Trinket> newTrinkets)
        {
            return new WorkflowTransition(null, newTrinkets);
        }

        /// <summary>
        /// Gets a value indicating whether this object represents a null transition (determines that the workflow should remain at the 
        /// current step, or a timeout condition e.g. in case of a <see cref="Machine"/> , depending on how the calling workflow interprets
        /// the property. This property is equivalent to a check whether the property <see cref="Destination"/> is <c>null</c>.
        /// </summary>
        /// <remarks>
        /// The value of this property is equivalent to checking whether the <see cref="Destination"/> property is <c>null</c>.
        /// </remarks>
        public bool IsNullTransition
        {
            get
            {
                return this.Destination == null;
            }
        }

        /// <summary>
        /// Gets the destination <see cref="WorkflowStep"/> where the 
        /// execution of the workflow should continue. This property can be <c>null</c>; a <c>null</c> value signals that the calling
        /// <see cref="Workflow"/> should remain at the current step. In the context of a <see cref="Machine"/>, this could be used, for example,
        /// to inform the machine user that the transition is not allowed and that the machine should wait for valid input.
        /// </summary>
        /// <remarks>
        /// This object is the public property to which the designer connects in a <see cref="Machine"/>. In other types of workflow, a lesser-qualified
        /// step type can be used in this property.
        /// </remarks>
        public WorkflowStep Destination { get; private set; }

        /// <summary>
        /// Gets the collection of trinkets that are to be added to or altered in the <see cref="ITrinketSpace"/>.
        /// This collection is <c>null</c> when the transition does not change any trinkets.
        /// </summary>
        /// <value>
        /// The trinkets to change.
        /// </value>
        public IDictionary<string, Trinket> NewTrinkets { get; private set; } 
    }
}
