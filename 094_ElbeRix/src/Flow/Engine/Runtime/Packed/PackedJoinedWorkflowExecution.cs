/*
 * The serializable form of a joined execution, holding only its trinkets as a nested packed
 * container.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedJoinedWorkflowExecution : PackingContainer
    {
        public PackingContainer Trinkets { get; set; }
    }
}
