/*
 * Packed join step instance holding only the parent step data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedJoinStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
