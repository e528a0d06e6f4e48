using System;
using System.Data;
using System.Linq;

namespace ElbeRix.Connector.Data.RecordSet
{
	public class DataTableTrinketProvider : IRecordSetTrinketProvider, IDisposable
	{
		private readonly DataTable dataTable;

		private DataTableTrinketReader reader;

		public DataTableTrinketProvider(DataTable dataTable)
		{
			this.dataTable = dataTable;
		}

		public int GetCardinality()
		{
			return dataTable.Rows.Count;
		}

		public IRecordTrinketReader GetReader()
		{
			// Each call gets a reader of its own from the first row; the last one is kept so that
			// Dispose can close it.
			reader = new DataTableTrinketReader(
					dataTable.CreateDataReader(),
					dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));

			return reader;
		}

		protected void Dispose(bool isDisposing)
		{
			if (isDisposing && reader != null)
			{
				reader.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
