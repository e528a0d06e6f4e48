using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.State.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>
    /// A pickup resting state marks the continuation of a DeliverableWorkflowExecution if it has stopped at a handover
    /// workflow instance and has a pickup step instance as a continuation step.
    /// </summary>
    public class PickupRestingState : RestingState, IAmContinuable, ITypeConvertable
    {
        /// <summary>
        /// The new trail is the delivered trail with the pickup step appended, so the handover step
        /// sits second to last.
        /// </summary>
        private PickupRestingState(DeliverableWorkflowExecution deliverable, PickupStepInstance pickupStepInstance, IExecutionContext context)
        : base(deliverable.ExecutionIdentity, deliverable.Trinkets, deliverable.Trail.And(pickupStepInstance))
        {
        }

        public static async Task<PickupRestingState> Create(DeliverableWorkflowExecution deliverable, IExecutionContext context, ITrinketSpace trinkets)
        {
            // Both checks run before any instance is created, so a wrong delivery fails without
            // side effects.
            if (deliverable.Trail.Last().IsHandover() == false)
                throw new ProgrammerSanityException("Can only pick up where the trail ends on a handover state.");

            var lastHandoverStep = deliverable.Trail.Last().AsHandover();
            if (lastHandoverStep.HandoverStep.AdjacentPickupStepOrNull == null)
                throw new ProgrammerSanityException(
                    "There must be a pickup step after the handover step in order to create a pickup resting state.");
            // Only the first item of the returned pair is used; the data flows it returns are not
            // added to the state's trinkets.
            var pickupStepInstance =
                (await lastHandoverStep.HandoverStep.AdjacentPickupStepOrNull.CreateInstanceWithDataFlows(trinkets, context, CreationType.New)).Item1.Result;
            return new PickupRestingState(deliverable, (PickupStepInstance)pickupStepInstance, context);
        }

        /// <summary>
        /// The handover step that was performed just before we pick up.
        /// </summary>
        public HandoverStepInstance HandoverStepInstance => Trail.Reverse().Skip(1).First().AsHandover();

        /// <summary>
        /// The pickup step that that we instantiated in order to know where to start the execution from.
        /// </summary>
        public PickupStepInstance PickupStepInstance => Trail.Last().AsPickup();

        public Task<Walk> WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
        {
            return Task.FromResult(new Walk(ExecutionIdentifier, this, PickupStepInstance, context, this)); 
        }

        #region serialization
        /// <summary>
        /// Restores a state from a container and keeps its previous state link.
        /// </summary>
        internal PickupRestingState(RestingStateContainer container)
            : base(container.ExecutionIdentifier, container.Trinkets, container.Trail, container.PreviousOrNull)
        {

        }

        public PackingContainer Pack(PackingContext context) => PackRestingState(context);
        #endregion

        #region deserialization
        public PickupRestingState(PackedRestingState packed, PackingContext packingContext) : base(packed, packingContext, packingContext.Peek<Workflow>())
        {
        }
        #endregion
    }
}
