/*
 * Packed push step instance carrying the saved trinkets as a packed container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedPushStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackingContainer SavedTrinkets { get; set; }
    }
}
