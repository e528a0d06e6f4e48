/*
 * Packed assertion step: a message container and a condition string, declared on a
 * PackingContainer typed with PackedSingleConnectionStep.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedAssertionStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackingContainer Message { get; set; }
        public PackedString Condition { get; set; }
    }
}
