/*
 * Packing container for a user workflow execution. Version, identity and state identifier are
 * packed strings, with a nested parallel execution stack and a packed list for the workflow
 * trinket stack.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedUserWorkflowExecution : PackingContainer
    {
        public PackedString WorkflowVersion { get; set; }

        public PackedString Identity { get; set; }

        public PackedString StateIdentifier { get; set; }

        public PackingContainer ParallelExecutionStack { get; set; }

        public PackedList WorkflowTrinketStack { get; set; }
    }
}
