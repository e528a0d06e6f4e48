/*
 * Packed checkpoint step instance; besides the parent step data, it stores a title and a text as
 * packed strings.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedCheckpointStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString Title { get; set; }
        public PackedString Text { get; set; }
    }
}
