/*
 * Source of table data: field names, a row count, a sequential reader, optional random access to a
 * row's trinkets by index, and an async stream of treasures.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITableTrinketDataProvider
    {
        IEnumerable<string> FieldNames { get; }
        ValueTask<Int32> GetCardinality();
        ValueTask<ITableTrinketReader> GetReader();
        bool SupportsRandomAccess();
        ValueTask<IEnumerable<Trinket>> TrinketsAt(int index);
        IAsyncEnumerable<Treasure> FindTreasures();
    }
}
