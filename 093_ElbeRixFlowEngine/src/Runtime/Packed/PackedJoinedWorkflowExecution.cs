/*
 * Packing container for a joined workflow execution; it holds only a nested container of trinkets.
 */
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedJoinedWorkflowExecution : PackingContainer
    {
        public PackingContainer Trinkets { get; set; }
    }
}
