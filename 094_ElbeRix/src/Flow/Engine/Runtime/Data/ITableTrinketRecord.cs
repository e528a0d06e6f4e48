/*
 * One table row whose trinkets can be read by field name, by position, or all together.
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
