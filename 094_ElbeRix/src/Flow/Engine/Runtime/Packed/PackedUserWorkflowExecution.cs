/*
 * The serializable form of a user workflow execution: workflow version, identity and state
 * identifier as strings, plus a nested parallel execution stack and the workflow trinket stack as
 * a packed list.
 */
using ElbeRix.Framework;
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
