/*
 * Empty packing container typed on PackedWorkflowStepInstance, with no fields of its own.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedJoinStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
