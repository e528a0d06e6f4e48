/*
 * Resumes an execution at the pickup step that follows a handover step. Create checks that the
 * delivered trail ends on a handover instance whose step has an adjacent pickup step. It then
 * creates that pickup step's instance and appends it to the delivered trail. So for a state built
 * by Create, the last two trail entries are the handover instance and then the pickup instance.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    public class PickupRestingState : RestingState, IAmContinuable, ICanBePacked
    {
        private PickupRestingState(DeliverableWorkflowExecution deliverable, PickupStepInstance pickupStepInstance, IExecutionContext context) :
            base(deliverable.ExecutionIdentity, deliverable.Trinkets, deliverable.Trail.And(pickupStepInstance))
        {}

		public static PickupRestingState Create(DeliverableWorkflowExecution deliverable, IExecutionContext context, ITrinketSpace trinkets)
		{
			if (deliverable.Trail.Last().IsHandover() == false)
				throw new ProgrammerSanityException("Can only pick up where the trail ends on a handover state.");
			var step = deliverable.Trail.Last().AsHandover();
			if (step.HandoverStep.AdjacentPickupStepOrNull == null)
				throw new ProgrammerSanityException("There must be a pickup step after the handover step in order to create a pickup resting state.");

			var pickupStepInstance = (PickupStepInstance) step.HandoverStep.AdjacentPickupStepOrNull.CreateInstance(trinkets, context);
			return new PickupRestingState(deliverable, pickupStepInstance, context);
		}

		/// <summary>
		/// Reads the second-to-last entry. For a trail [A, H, P], reversing gives [P, H, A], and
		/// skipping one yields H.
		/// </summary>
		public HandoverStepInstance HandoverStepInstance {get {return Trail.Reverse().Skip(1).First().AsHandover();}}
		public PickupStepInstance PickupStepInstance {get {return Trail.Last().AsPickup();}}

		public Walk WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
		{
            // The walk starts from the pickup step instance and reads trinkets through this state,
            // so lookups fall back to earlier states.
            return new Walk(ExecutionIdentifier, this, PickupStepInstance, context, this);
		}

        public PackingContainer Pack(PackingContext context)
        {
            return PackRestingState(context);
        }

        public PickupRestingState(PackedRestingState packed, PackingContext packingContext) : base(packed, packingContext, packingContext.Peek<Workflow>()) { }
    }
}
