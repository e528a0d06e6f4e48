/*
 * Serialized form of a RestingState. Previous holds the identifier under which the previous state
 * was stored.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.State.Packed
{
    public class PackedRestingState : PackingContainer
    {
        public PackedString ExecutionIdentifier {get;set;}
        public PackedString Previous {get;set;}
        public PackedList Trail {get;set;}
        public PackedDictionary Trinkets {get;set;}
    }
}
