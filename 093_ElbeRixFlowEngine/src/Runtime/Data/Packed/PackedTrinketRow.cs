using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    /// <summary>
    /// Packed row of a table, one packed entry per column.
    /// </summary>
    public class PackedTrinketRow : PackingContainer
    {
        public PackedList Columns { get; set; }
    }
}
