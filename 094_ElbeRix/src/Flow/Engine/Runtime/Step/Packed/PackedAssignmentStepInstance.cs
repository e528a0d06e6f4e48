/*
 * Packed assignment step instance holding only the parent step data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedAssignmentStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
