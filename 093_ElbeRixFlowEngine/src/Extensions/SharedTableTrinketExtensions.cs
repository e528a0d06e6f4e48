/*
 * Converts a SharedTable of plain object rows into an in-memory TableTrinket. Every cell becomes a
 * simple trinket and every row a TrinketRow, and an in-memory factory stores them through a
 * MemoryTableReader under the same field names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedTableTrinketExtensions
    {
        public static async ValueTask<TableTrinket> ToTableTrinket(this SharedTable sharedTableTrinket)
        {
            if (sharedTableTrinket == null)
            {
                throw new System.ArgumentNullException(nameof(sharedTableTrinket));
            }

            // Capacity is preset to the row count because exactly one TrinketRow is added per
            // source row.
            var tableRows = new List<TrinketRow>(sharedTableTrinket.Rows.Count);
            tableRows.AddRange(sharedTableTrinket.Rows.Select(row => row.Select(val => SimpleTrinket.ConvertToTrinket(val)).ToList())
                .Select(rowTrinkets => new TrinketRow(rowTrinkets)));

            var trinketReader = new MemoryTableReader(sharedTableTrinket.FieldNames, tableRows);
            return await TableTrinketFactory.StoreInMemoryFactory().CreateTableTrinket(trinketReader, sharedTableTrinket.FieldNames);
        }
    }
}
