using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Extensions
{
    /// <summary>
    /// Extension methods for the TableTrinket type in order or to transform these to and from shared tables
    /// </summary>
    public static class TableTrinketExtensions
    {
        /// <summary>
        /// Reads every row of the table through a reader and emits each row as a list of values
        /// ordered by field name position.
        /// </summary>
        public static SharedTable ToSharedTable(this TableTrinket tableTrinket)
        {
            var result = new SharedTable();
            var fieldNames = tableTrinket.FieldNames.ToList();
            result.FieldNames = fieldNames;
            using (var reader = tableTrinket.GetReader())
            {
                while (reader.Read())
                {
                    var rowTrinkets = reader.ToRecordTrinket(fieldNames).ToDictionary();
                    // IMPORTANT: Include all row values as a list with object instead of a dictionary here
                    // to avoid a bug in Newtonsoft Json.NET deserialization code
                    // that will cause TimeSpan to be converted to a DateTime.
                    var rowValues = fieldNames.Select(fieldName => GetRow(rowTrinkets, fieldName)).ToList();
                    result.Rows.Add(rowValues);
                }
            }
            return result;
        }

        #region util

        /// <summary>
        /// Binary cells become byte arrays; other cells become their native value, and a field
        /// whose value is null becomes null.
        /// </summary>
        private static object GetRow(Dictionary<string,Trinket> rowTrinkets, string fieldName)
        {
            // The indexer throws if fieldName is not in the row dictionary, so every name in
            // FieldNames must appear in the record.
            return rowTrinkets[fieldName].IsBinary() ? rowTrinkets[fieldName].AsBinary().ToByteArray() : rowTrinkets[fieldName] != null ? rowTrinkets[fieldName].ToNativeType() : null;
        }

        #endregion

        /// <summary>
        /// Wraps the existing provider instead of copying rows, so the result reads from the same
        /// underlying data.
        /// </summary>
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

        /// <summary>
        /// Copies all rows from the source reader into a new table built by the given factory; the
        /// reader is disposed once the copy is made.
        /// </summary>
        public static TableTrinket MakePrimaryCopy(this TableTrinket tableTrinket, ITableTrinketFactory factory)
        {
            using (var tableReader = tableTrinket.GetReader())
                return factory.CreateTableTrinket(tableReader, tableTrinket.FieldNames);
        }
    }
}
