/*
 * Packing container typed on PackedWorkflowStepInstance that adds a title and a text, each held as
 * a packed string.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedCheckpointStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString Title { get; set; }
        public PackedString Text { get; set; }
    }
}
