/*
 * Packing container typed on PackedWorkflowStepInstance that holds one nested result record
 * container.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedPopStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackingContainer ResultRecord { get; set; }
    }
}
