/*
 * Packed decision step: its identity, a packed list of connections and a fallback connection
 * string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedDecisionStep : PackingContainer<PackedWorkflowStep>
    {
        public PackedString Identity { get; set; }
        public PackedList Connections { get; set; }
        public PackedString FallbackConnection { get; set; }
    }
}
