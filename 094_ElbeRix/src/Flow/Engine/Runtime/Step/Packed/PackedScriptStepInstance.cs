/*
 * Packed script step instance that carries only the parent step data.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Scripting;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Scripting;

using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedScriptStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
    }
}
