/*
 * Converts table trinkets to SharedTable form and builds derived tables. ToSharedTable walks a
 * reader row by row and turns each field into a plain value through GetRow. Skip and Take wrap the
 * existing provider in a new one. MakePrimaryCopy stores a table's rows through a factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class TableTrinketExtensions
    {
        public static async ValueTask<SharedTable> ToSharedTable(this TableTrinket tableTrinket)
        {
            using (var reader = await tableTrinket.GetReader())
            {
                // Row list capacity comes from the provider's cardinality; each loop pass adds one
                // row whose values follow FieldNames order.
                var result = new SharedTable
                {
                    FieldNames = tableTrinket.FieldNames.ToList(),
                    Rows = new List<List<object>>(await tableTrinket.Provider.GetCardinality())
                };
                while (await reader.Read())
                {
                    var rowTrinkets = reader.ToRecordTrinket(result.FieldNames).ToDictionary();
                    var row = await result.FieldNames.ToAsyncEnumerable()
                        .SelectAwait((fieldName) => GetRow(rowTrinkets, fieldName))
                        .ToListAsync();

                    result.Rows.Add(row);
                }    
                return result;
            }
        }

        /// <summary>
        /// A null trinket reaches the else branch because IsBinary is a type test that is false for
        /// null, and the null-conditional then gives null. Binary values are read fully into a byte
        /// array.
        /// </summary>
        private static async ValueTask<object> GetRow(IDictionary<string, Trinket> rowTrinkets, string fieldName)
        {
            object value;
            if (rowTrinkets[fieldName].IsBinary())
            {
                value = await rowTrinkets[fieldName].AsBinary().ToByteArray();
            }
            else
            {
                value = rowTrinkets[fieldName]?.ToNativeType();
            }

            return value;
        }

        public static TableTrinket Skip(this TableTrinket tableTrinket, int count)
        {
            return new TableTrinket(new SkippedTableTrinketDataProvider(tableTrinket.Provider, count));
        }

        public static TableTrinket Take(this TableTrinket tableTrinket, int count)
        {
            return new TableTrinket(new LimitedTableTrinketDataProvider(tableTrinket.Provider, count));
        }

        public static bool IsSecondary(this TableTrinket tableTrinket)
        {
            return tableTrinket.Provider is SecondaryTableTrinketDataProvider;
        }

        public static async ValueTask<TableTrinket> MakePrimaryCopy(this TableTrinket tableTrinket, ITableTrinketFactory factory)
        {
            // The reader is disposed only after the factory's task completes, so the factory must
            // consume it before returning.
            using (var reader = await tableTrinket.GetReader())
            {
                return await factory.CreateTableTrinket(reader, tableTrinket.FieldNames);    
            }
        }
    }
}
