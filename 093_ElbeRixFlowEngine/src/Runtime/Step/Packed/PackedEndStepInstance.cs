/*
 * Packing container typed on PackedWorkflowStepInstance that holds a nested result container, the
 * next workflow's version and identifier as packed strings, and a container of linked start
 * trinkets.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedEndStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackingContainer Result { get; set; }
        public PackedString NextWorkflowVersionOrEmpty { get; set; }
        public PackedString NextWorkflowIdentifierOrEmpty { get; set; }
        public PackingContainer LinkedStartTrinkets { get; set; }
    }
}
