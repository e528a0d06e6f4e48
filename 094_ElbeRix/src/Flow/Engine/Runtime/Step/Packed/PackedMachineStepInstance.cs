/*
 * Packed machine step instance that adds the client message to the parent step data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedMachineStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString ClientMessage { get; set; }
    }
}
