/*
 * Packing container typed on PackedWorkflowStepInstance that adds a single user string.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedEntryPointInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString User { get; set; }
    }
}
