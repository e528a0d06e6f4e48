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
			// Built once and cached: every call returns the same forward-only reader with one
			// shared position, so rows cannot be read twice.
			if (reader == null)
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
