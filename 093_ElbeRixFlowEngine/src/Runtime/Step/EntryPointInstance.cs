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

    /// <summary>
    /// Step instance for the entry point, recording the user who started the workflow.
    /// </summary>
    public class EntryPointInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public EntryPointInstance(WorkflowEntryPoint entryPoint, string user)
            : base(entryPoint)
        {
            User = user;

        }

        /// <summary>
        ///   Gets the (technical) identifier of the user who kicked off this workflow.
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        ///   Provides access to the <see cref="WorkflowStepInstance.Step">Step</see> property with its actual type.
        /// </summary>
        /// <value>The workflow entry point.</value>
        public WorkflowEntryPoint WorkflowEntryPoint => (WorkflowEntryPoint)Step;

        /// <summary>
        ///   Gets a value indicating whether this instance should be kept in the workflow instance when preparing it to be delivered.
        /// </summary>
        /// <value><c>true</c> if keep when delivering; otherwise, <c>false</c>.</value>
        public override bool KeepWhenDelivering => true;

        #region Serialization
        internal EntryPointInstance(WorkflowStepInstanceContainer container, string user, WorkflowStep workflowStep, PackingContext packingContext)
            : base(container, packingContext, workflowStep)
        {
            User = user;
        }

        /// <summary>
        /// Only the user is packed here; the step reference and shared state come from the base
        /// packing set as parent.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new PackedEntryPointInstance
            {
                User = User
            }.WithParent(Pack(packingContext));
        }

        public EntryPointInstance(PackedEntryPointInstance packed, PackingContext context)
            : base(packed.Parent, context)
        {
            User = packed.User;
        }
        #endregion
    }
}
