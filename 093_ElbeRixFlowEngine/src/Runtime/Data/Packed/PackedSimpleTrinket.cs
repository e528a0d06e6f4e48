/*
 * Packed simple trinket, holding its single value as a packed string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedSimpleTrinket : PackingContainer
    {
        public PackedString Value { get; set; }
    }
}
