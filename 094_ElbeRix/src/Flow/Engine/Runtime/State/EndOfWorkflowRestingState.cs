/*
 * Marks a finished workflow execution. Besides the trail and trinkets kept by RestingState, it
 * carries the result record and the transition to a linked workflow, and either may be null. A
 * live instance takes these two values from its caller. The unpacking constructor rebuilds them
 * from the end step instance that the trail ends on, so only the trail and trinkets need to be
 * packed.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.State
{

	public class EndOfWorkflowRestingState : RestingState, ICanBePacked
	{
		public EndOfWorkflowRestingState(Guid executionIdentifier, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail, RestingState previousOrNull, RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull) : base(executionIdentifier, trinkets, trail, previousOrNull)
		{
			ResultOrNull = resultOrNull;
			NextWorkflowOrNull = nextWorkflowOrNull;
		}

		public RecordTrinket ResultOrNull { get; private set; }
		public LinkedWorkflowTransition NextWorkflowOrNull { get; private set; }
	    /// <summary>
	    /// Throws if the trail is empty or if its last entry is not an EndStepInstance.
	    /// </summary>
	    public EndStepInstance EndStepInstance { get { return (EndStepInstance) StateExtension.LastStepInstance(this); } }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return PackRestingState(packingContext);
		}

        public EndOfWorkflowRestingState(PackedRestingState packed, PackingContext context) : base(packed, context, context.Peek<Workflow>())
        {
            // The result and next workflow are kept by the end step instance the packed trail ends on.
            var endStepInstanceOrNull = Trail.Count > 0 ? Trail[Trail.Count - 1] as EndStepInstance : null;
            ResultOrNull = endStepInstanceOrNull?.Result;
            NextWorkflowOrNull = endStepInstanceOrNull?.GetNextWorkflowTransitionOrNull();
        }
	}

}
