/*
 * Packed table segment, holding its rows as a packed list.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedTableSegment : PackingContainer
    {
        public PackedList Rows { get; set; }
    }
}
