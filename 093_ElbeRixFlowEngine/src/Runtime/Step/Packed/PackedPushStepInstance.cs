/*
 * Packing container typed on PackedWorkflowStepInstance that holds one nested container of saved
 * trinkets.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedPushStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackingContainer SavedTrinkets { get; set; }
    }
}
