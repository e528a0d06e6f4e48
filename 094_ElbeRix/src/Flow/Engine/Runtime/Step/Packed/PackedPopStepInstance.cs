/*
 * Packed pop step instance carrying a packed result record beside the parent step data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedPopStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackingContainer ResultRecord { get; set; }
    }
}
