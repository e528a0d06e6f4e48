/*
 * Represents a join step whose only state of its own is CanContinue, which code in the same
 * assembly may set. Packing writes an empty PackedJoinStepInstance around the base container, so
 * CanContinue is not stored and an unpacked instance starts with it false.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    using Framework;
    using Framework.Diagnostic;
    using Framework.Serialization;
    using Model;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.Step.Packed;
    using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;

    public class JoinStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public JoinStepInstance(JoinStep step)
            : base(step)
        {
        }

        public bool CanContinue { get; internal set; }

        #region Serialization
        /// <summary>
        /// Because this is an explicit implementation, the unqualified Pack call is the inherited
        /// one.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new PackedJoinStepInstance().WithParent(Pack(packingContext));
        }

        public JoinStepInstance(PackedJoinStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
        }
        #endregion

        #region Serialization
        internal JoinStepInstance(
            WorkflowStepInstanceContainer container,
            PackingContext packingContext,
            WorkflowStep workflowStep)
            : base(container, packingContext, workflowStep)
        {
        }
        #endregion
    }
}
