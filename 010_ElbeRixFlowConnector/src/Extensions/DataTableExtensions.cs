using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Extensions
{
    /// <summary>
    /// Extension methods for DataTable
    /// </summary>
    public static class DataTableExtensions
    {
        /// <summary>
        /// Converts a <see cref="DataTable"/> instance to a FlowScriptLanguage <see cref="TableTrinket"/>
        /// </summary>
        /// <param name="dataTable">The DataTable instance that should be converted</param>
        /// <param name="tableTrinketFactory">A TableTrinket factory implementation</param>
        /// <returns>A TableTrinket instance</returns>
        public static TableTrinket ToTrinket(this DataTable dataTable, ITableTrinketFactory tableTrinketFactory)
        {
            // Only the table is checked; the factory is used without a check.
            if (dataTable == null)
            {
                throw new System.ArgumentNullException(nameof(dataTable));
            }

            // Column order is fixed here and reused for every row, so each row's cells line up
            // with the reader's and the factory's column list.
            var columnNames = dataTable.GetColumnNames();
            // Each cell is converted by column name, so a table with no rows still yields a column
            // list and an empty row list.
            var rows = dataTable.Rows.Cast<DataRow>().Select(row =>
                    columnNames.Select(f => SimpleTrinket.ConvertToTrinket(row[f])).ToList()).Select(fields =>
                    new TrinketRow(fields)).ToList();

            var reader = new MemoryTableReader(columnNames, rows);
            return tableTrinketFactory.CreateTableTrinket(reader, columnNames).AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// returns a list of column/field names
        /// </summary>
        /// <returns>a list that might be empty but not null</returns>
        public static List<string> GetColumnNames(this DataTable dataTable)
        {
            // A null table gives an empty list rather than throwing, so callers can enumerate the
            // result without a null check.
            return dataTable
                ?.Columns.Cast<DataColumn>()
                .Select(x => x.ColumnName).ToList()
                ?? new List<string>();
        }
    }
}
