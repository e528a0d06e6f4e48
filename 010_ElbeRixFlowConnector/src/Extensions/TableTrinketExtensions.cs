using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Extensions
{
    /// <summary>
    /// Extension methods for TableTrinkets
    /// </summary>
    public static class TableTrinketExtensions
    {
        /// <summary>
        /// Converts a <see cref="TableTrinket"/> instance to a <see cref="DataTable"/>
        /// </summary>
        /// <param name="tableTrinket">The TableTrinket instance that should be converted</param>
        /// <returns>A DataTable instance</returns>
        public static DataTable ToDataTable(this TableTrinket tableTrinket)
        {
            var dataTable = new DataTable();
            var fieldNames = tableTrinket.FieldNames.ToList();

            using (var reader = tableTrinket.GetReader().AsTask().GetAwaiter().GetResult())
            {
                while (reader.Read().AsTask().GetAwaiter().GetResult())
                {
                    var rowTrinkets = reader.ToRecordTrinket(fieldNames).ToDictionary();
                    // Columns are created from the first row only; later rows must hold values
                    // assignable to those column types.
                    CalculateTableColumns(dataTable, rowTrinkets);
                    
                    var newRow = dataTable.NewRow();
                    foreach (var fieldName in fieldNames) {
                        // Null trinkets become null cells.
                        newRow[fieldName] = rowTrinkets[fieldName]?.ToNativeType();
                    }
                    dataTable.Rows.Add(newRow);
                }
            }

            // With no rows, keep the schema by adding the field names as string columns.
            if (dataTable.Columns.Count == 0)
            {
                foreach (var fieldName in fieldNames)
                {
                    dataTable.Columns.Add(fieldName, typeof(string));
                }
            }

            return dataTable;
        }
        
        private static void CalculateTableColumns(DataTable table, Dictionary<string, Trinket> rowTrinkets)
        {
            // Once any column exists, later rows never add or retype columns.
            if (table.Columns.Count > 0)
            {
                return;
            }

            foreach (var trinket in rowTrinkets)
            {
                // A null cell in the first row makes that column a string column, so later
                // non-string values in it are converted to string or rejected.
                table.Columns.Add(trinket.Key, trinket.Value?.ToNativeType().GetType() ?? typeof(string));
            }
        }
    }
}
