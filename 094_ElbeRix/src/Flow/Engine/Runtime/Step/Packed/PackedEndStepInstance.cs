/*
 * Packed end step instance: a packed result, the next workflow's version and identifier, and
 * packed linked start trinkets, on top of the parent step data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedEndStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackingContainer Result { get; set; }

        public PackedString NextWorkflowVersionOrEmpty { get; set; }

        public PackedString NextWorkflowIdentifierOrEmpty { get; set; }

        public PackingContainer LinkedStartTrinkets { get; set; }
    }
}
