/*
 * Empty packing container typed on PackedWorkflowStepInstance, with no fields of its own.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedLogPointStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
