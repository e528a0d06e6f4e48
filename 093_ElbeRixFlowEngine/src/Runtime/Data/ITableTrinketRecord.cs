/*
 * One table row whose Trinket cells are read by field name, by position, or all in sequence.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITableTrinketRecord
    {
        Trinket this[string fieldName] { get; }
        Trinket this[int index] { get; }
        IEnumerable<Trinket> Trinkets { get; }
    }
}
