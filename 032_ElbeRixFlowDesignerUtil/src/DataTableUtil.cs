/*
 * Converts between DataTables and two-dimensional string grids whose row 0 holds column names.
 * FromArrays takes the names from a separate array and skips grid row 0. DataFromDataRows writes
 * that header row, while DataFromDataTable copies cells only, with no header.
 */
using System;
using System.Data;
using System.Linq;

namespace ElbeRix.Flow.Designer.Util
{
	public static class DataTableUtil
	{
		public static DataTable FromArrays(string[] columns, string[,] data)
		{
			var dt = new DataTable();
			foreach (var column in columns)
			{
				dt.Columns.Add(column);
			}

			var rowsCount = data.GetLength(0);
			var colsCount = data.GetLength(1);

			// row 0 contains column names
			for (var i = 1; i < rowsCount; i++)
			{
				var dr = dt.NewRow();

				for (var j = 0; j < columns.Length; j++)
				{
					var value = String.Empty;

					// Grid rows narrower than columns are padded with empty strings, and extra
					// grid columns are ignored. For example, columns {A,B,C} with a 3x2 grid give
					// two table rows whose C is empty.
					if (j < colsCount)
					{
						value = data[i, j];
					} // else j >= colsCount -> parsed array has not enough columns => add default value - string.Empty

					dr.SetField(j, value);
				}

				dt.Rows.Add(dr);
			}

			return dt;
		}

		public static string[,] DataFromDataTable(DataTable dt)
		{
			var data = new string[dt.Rows.Count, dt.Columns.Count];

			for (var i = 0; i < dt.Rows.Count; i++)
			{
				for (var j = 0; j < dt.Columns.Count; j++)
				{
					data[i, j] = dt.Rows[i][dt.Columns[j]].ToString();
				}
			}

			return data;
		}

		public static string[,] DataFromDataRows(string[] columns, DataRow[] dataRows)
		{
			// No rows gives a 0x0 grid, without the header row.
			if (!dataRows.Any())
				return new string[0, 0];

			// row 0 contains column names
			var data = new string[dataRows.Length + 1, columns.Length];

			for (var i = 0; i < columns.Length; i++)
			{
				data[0, i] = columns[i];
			}

			for (var i = 0; i < dataRows.Length; i++)
			{
				// Values are placed by item position, so a row's ItemArray must not be longer than
				// columns; shorter rows leave null cells.
				for (var j = 0; j < dataRows[i].ItemArray.Length; j++)
				{
					data[i + 1, j] = dataRows[i].ItemArray[j].ToString();
				}
			}

			return data;
		}
	}
}
