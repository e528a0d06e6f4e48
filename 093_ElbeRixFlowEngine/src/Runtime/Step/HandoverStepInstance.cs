/*
 * Represents the handover of a running workflow to a set of roles. Unless the handover leads
 * straight to an end step, it does not move on along its connection; instead it returns a null
 * transition, so this track stops here. Either way, the transition starts a new track from the
 * trail and the execution identity. The instance is kept when the workflow is delivered, and its
 * roles are packed as a list and restored as an array.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Serialization;
    using Model;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.Step.Packed;
    using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;

    public class HandoverStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Roles are kept in the order given. The public constructor copies its input with ToArray,
        /// while the internal packing constructor keeps the passed array itself.
        /// </summary>
        private readonly string[] roles;

        public HandoverStepInstance(HandoverStep step, IEnumerable<string> roles)
            : base(step)
        {
            this.roles = roles.ToArray();
        }

        public HandoverStep HandoverStep => (HandoverStep)this.Step;

        public IEnumerable<string> Roles => roles;

        public override bool KeepWhenDelivering => true;

        #region WorkflowStepInstance implementation

        internal override Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement)
        {
            // A missing connection, or one that leads to any step other than an end step, falls
            // through to the null transition below.
            if (this.HandoverStep.Connection != null && this.HandoverStep.Connection.Target is EndStep)
            {
                // A handover that leads directly to an end step still moves on, so the run can
                // finish without waiting on the roles.
                return Task.FromResult<WorkflowTransitionOrFailure>(
                    WorkflowTransition.To(this.HandoverStep.Connection.Target).WithNewTrack(
                        trail,
                        context.ExecutionIdentity));
            }

            return Task.FromResult<WorkflowTransitionOrFailure>(
                WorkflowTransition.NullTransition().WithNewTrack(trail, context.ExecutionIdentity));
        }

        #endregion

        #region Serialization
        internal HandoverStepInstance(
            WorkflowStepInstanceContainer container,
            string[] roles,
            PackingContext context,
            HandoverStep step): base(container, context, step)
        {
            this.roles = roles;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedHandoverStepInstance
            {
                Roles = Roles.ToList()
            }.WithParent(base.Pack(packingContext));
        }

        public HandoverStepInstance(PackedHandoverStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            roles = packed.Roles.Thing.ToArray();
        }
        #endregion
    }
}
