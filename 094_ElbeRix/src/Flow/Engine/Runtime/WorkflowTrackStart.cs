namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Runtime.Step;
    using ElbeRix.Framework.Diagnostic;

    /// <summary>
    /// Contains information about a new workflow track.
    /// </summary>
    internal class WorkflowTrackStart
    {
        /// <summary>
        /// The trail is copied into an array at once, so later changes to the source sequence do
        /// not alter this track. A null trail throws.
        /// </summary>
        public WorkflowTrackStart(IEnumerable<WorkflowStepInstance> trail, Guid executionIdentity)
        {
            this.ExecutionIdentity = executionIdentity;
            this.Trail = trail.ToArray();
        }

        /// <summary>
        /// Unique identifier for the new track.
        /// </summary>
        public Guid ExecutionIdentity { get; private set; }

        /// <summary>
        /// The new step trail.
        /// </summary>
        public IEnumerable<WorkflowStepInstance> Trail { get; private set; }
    }
}
