/*
 * Holds a pickup step's runtime state: the user string passed in at creation, and
 * KeepWhenDelivering fixed to true. All other behavior comes from SingleConnectionStepInstance.
 * User survives packing through PackedPickupStepInstance and is also set by the container-based
 * constructor.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class PickupStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public PickupStepInstance(PickupStep step, string user)
            : base(step)
        {
            User = user;
        }

        /// <summary>
        /// The setter is private, and only the three constructors assign User.
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        /// Every pickup instance reports true, whatever user it holds.
        /// </summary>
        public override bool KeepWhenDelivering => true;

        internal PickupStepInstance(WorkflowStepInstanceContainer container, string user, 
            PackingContext context, WorkflowStep workflowStep)
            : base(container, context, workflowStep)
        {
            User = user;
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
            => new Packed.PackedPickupStepInstance { User = User }.WithParent(Pack(packingContext));

        public PickupStepInstance(Packed.PackedPickupStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            User = packed.User;
        }
    }
}
