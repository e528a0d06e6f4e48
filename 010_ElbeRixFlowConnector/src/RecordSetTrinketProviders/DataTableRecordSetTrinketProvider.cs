/*
 * Builds a serializable record set from a DataTable, using the column names as fields and
 * converting each cell with ObjectToTrinketConverter.
 */
using System.Data;
using System.Linq;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow;

namespace ElbeRix.Flow.Connector.RecordSetTrinketProviders
{
	public class DataTableRecordSetTrinketProvider : RecordSetTrinket.SerializableRecordSetTrinketProvider
	{
		public DataTableRecordSetTrinketProvider(DataTable dataTable, IStorageService storageService)
		{
			Fields = dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
			// A table with no rows still keeps its field names and gets an empty row array.
			if (dataTable.Rows == null || dataTable.Rows.Count == 0)
			{
				Rows = new TrinketRow[] { };
				return;
			}

			Rows = new TrinketRow[dataTable.Rows.Count];
			for (var i = 0; i < dataTable.Rows.Count; i++)
			{
				var tableRow = dataTable.Rows[i];
				// Cells are read by field name in Fields order, so each row's Columns line up
				// index for index with Fields.
				Rows[i] = new TrinketRow
				{
					Columns = Fields.Select<string, Trinket>(field => ObjectToTrinketConverter.ConvertToTrinket(tableRow[field], storageService)).ToArray()
				};
			}
		}
	}
}
