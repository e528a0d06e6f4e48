/*
 * Packed log-point step instance; LogPointInstance stores nothing here beyond the parent step
 * data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedLogPointStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
