/*
 * Packing container for a resting state: execution identifier and previous-state reference as
 * packed strings, plus a packed trail list and a trinket dictionary.
 */
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.State.Packed
{
    public class PackedRestingState : PackingContainer
    {
        public PackedString ExecutionIdentifier { get; set; }

        public PackedString Previous { get; set; }

        public PackedList Trail { get; set; }

        public PackedDictionary Trinkets { get; set; }
    }
}
