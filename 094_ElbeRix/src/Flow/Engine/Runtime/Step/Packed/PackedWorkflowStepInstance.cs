/*
 * Base packed data that the packed step instance types wrap as their parent: step identity,
 * instance identity and a timestamp, all as packed strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedWorkflowStepInstance: PackingContainer
    {
        public PackedString StepIdentity { get; set; }
        public PackedString InstanceIdentity { get; set; }
        public PackedString Timestamp { get; set; }
    }
}
