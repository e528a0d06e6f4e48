/*
 * Packing container with the step identity, instance identity and timestamp, each as a packed
 * string; the step-specific packed classes are typed on it.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedWorkflowStepInstance : PackingContainer
    {
        public PackedString StepIdentity { get; set; }
        public PackedString InstanceIdentity { get; set; }
        public PackedString Timestamp { get; set; }
    }
}
