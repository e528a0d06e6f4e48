/*
 * Rebuilds an engine table from a shared table. Each row's raw values are turned into trinkets and
 * wrapped in rows. The rows are exposed through an in-memory reader, and the in-memory table
 * factory then stores them under the shared table's field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    /// <summary>
    /// Extension methods for the SharedTable type in order to be able to transform these to and from TableTrinket
    /// </summary>
    public static class SharedTableTrinketExtensions
    {
        public static TableTrinket ToTableTrinket(this SharedTable sharedTableTrinket)
        {
            // Checked up front because reading Rows from a null receiver would otherwise fail with
            // a less specific exception.
            if (sharedTableTrinket == null) throw new ArgumentNullException("sharedTableTrinket");

            var rows = new List<TrinketRow>();
            TableTrinket result;
            foreach (var row in sharedTableTrinket.Rows)
            {
                var trinkets = row.Select(val => SimpleTrinket.ConvertToTrinket(val)).ToList();
                rows.Add(new TrinketRow(trinkets));
            }
            var reader = new MemoryTableReader(sharedTableTrinket.FieldNames, rows);
            result = TableTrinketFactory.StoreInMemoryFactory().CreateTableTrinket(reader, sharedTableTrinket.FieldNames);
            return result;
        }
    }
}
