/*
 * Packed table step instance holding only the parent step data.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;

using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedTableStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
