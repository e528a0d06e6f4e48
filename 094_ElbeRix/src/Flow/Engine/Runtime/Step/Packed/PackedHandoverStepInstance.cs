/*
 * Packed handover step instance that adds a list of role names and a handover-to-machine flag to
 * the parent step data.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedHandoverStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedObject<List<string>> Roles { get; set; }

        public PackedBoolean HandoverToMachine { get; set; }
    }
}
