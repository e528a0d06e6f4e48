/*
 * Packing container typed on PackedWorkflowStepInstance that adds a client message string.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedMachineStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString ClientMessage { get; set; }
    }
}
