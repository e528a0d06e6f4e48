/*
 * Packed named trinket: the inner trinket's container and its packed name.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedNamedTrinket : PackingContainer
    {
        public PackingContainer Trinket { get; set; }

        public PackedString Name { get; set; }
    }
}
