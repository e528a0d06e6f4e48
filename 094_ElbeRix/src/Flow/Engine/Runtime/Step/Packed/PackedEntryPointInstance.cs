/*
 * Packed entry point instance that adds the user to the parent step data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedEntryPointInstance: PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedString User { get; set; }
    }
}
