namespace ElbeRix.Flow.Engine.Runtime.State
{
    using Framework.Serialization;
    using System;
    using System.Collections.Generic;
    using Data;
    using Extensions;
    using ElbeRix.Flow.Engine.Runtime.State.Packed;
    using ElbeRix.Flow.Engine.Runtime.Step;
    using ElbeRix.Framework.Serialization;

    /// <summary>
    /// Resting state at the end of a workflow, holding an optional result and an optional
    /// transition to a linked next workflow.
    /// </summary>
    public class EndOfWorkflowRestingState : RestingState, ICanBePacked, ITypeConvertable
    {
        public EndOfWorkflowRestingState(Guid executionIdentifier, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail, RestingState previousOrNull, RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull)
            : base(executionIdentifier, trinkets, trail, previousOrNull)
        {
            ResultOrNull = resultOrNull;
            NextWorkflowOrNull = nextWorkflowOrNull;
        }

        public RecordTrinket ResultOrNull { get; private set; }
        public LinkedWorkflowTransition NextWorkflowOrNull { get; private set; }

        /// <summary>
        /// Assumes the last step instance in the trail is an end step; otherwise the cast throws.
        /// </summary>
        public EndStepInstance EndStepInstance => (EndStepInstance)this.LastStepInstance();

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Packs only the common resting-state data; the result and next workflow are kept by
            // the end step instance at the end of the packed trail.
            return PackRestingState(packingContext);
        }

        /// <summary>
        /// Restores from packed data using the workflow on top of the context; the result and next
        /// workflow are taken from the end step instance the trail ends on, and stay null without one.
        /// </summary>
        public EndOfWorkflowRestingState(PackedRestingState packed, PackingContext context)
            : base(packed, context, context.Peek<Model.Workflow>())
        {
            this.TryGetLastStepInstance(out var lastStepInstance);
            var endStepInstanceOrNull = lastStepInstance as EndStepInstance;
            ResultOrNull = endStepInstanceOrNull?.Result;
            NextWorkflowOrNull = endStepInstanceOrNull?.GetNextWorkflowTransitionOrNull();
        }
    }
}
