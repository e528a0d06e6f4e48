/*
 * Packed treasure, recorded only by its identity string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedTreasure : PackingContainer
    {
        public PackedString Identity { get; set; }
    }
}
