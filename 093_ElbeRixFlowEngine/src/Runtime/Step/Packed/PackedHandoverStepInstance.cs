/*
 * Packing container typed on PackedWorkflowStepInstance that holds a list of role strings as a
 * packed object, plus a packed boolean for handover to machine.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using System.Collections.Generic;
    using Framework.Serialization;

    public class PackedHandoverStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedObject<List<string>> Roles { get; set; }
        public PackedBoolean HandoverToMachine { get; set; }
    }
}
