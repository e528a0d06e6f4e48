/*
 * Packed pickup step instance; PickupStepInstance writes its user here as a packed string and
 * reads it back when unpacking.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Scripting;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Scripting;

using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedPickupStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString User { get; set; }
    }
}
