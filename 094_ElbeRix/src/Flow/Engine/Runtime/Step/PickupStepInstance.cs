/*
 * Pickup step instance that records the user given at construction and keeps that user through
 * packing into PackedPickupStepInstance and back. It reports true for being kept when delivering.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Scripting;

using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Scripting.Language;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class PickupStepInstance : SingleConnectionStepInstance, ICanBePacked
    {
        public PickupStepInstance(PickupStep step, string user)
            : base(step)
        {
            User = user;
        }

        public string User { get; private set; }

        public override bool KeepWhenDelivering => true;

        #region ICanBePacked

        /// <summary>
        /// Wraps the user together with the base step data that Pack produces.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new PackedPickupStepInstance {
                User = User
            }.WithParent(Pack(packingContext));
        }

        /// <summary>
        /// The base constructor rebuilds the shared step data from the parent container before the
        /// user is restored.
        /// </summary>
        public PickupStepInstance(PackedPickupStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            User = packed.User;
        }

        #endregion
    }
}
