/*
 * Holds parsed CSV rows as string arrays under an ordered header list. Cells can be looked up by
 * row and column index, or by row and case-insensitive column name.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Runtime.Util
{
	internal class CsvDataSet
	{
		private List<string> columns;
		private List<string> upperColumns;
		private List<string[]> data;

		public CsvDataSet(IEnumerable<string> columns)
		{
			this.columns = columns.ToList();
			// Upper-cased copies kept in the same order as the columns let name lookups ignore
			// case.
			this.upperColumns = columns.Select(c => c.ToUpperInvariant()).ToList();
			data = new List<string[]>();
		}

		public void AppendRecord(IEnumerable<string> values)
		{
			data.Add(values.ToArray());
		}

		public IEnumerable<string> this[int row]
		{
			get
			{
				return data[row];
			}
		}

		public string this[int row, int col]
		{
			get
			{
				return data[row][col];
			}
		}

		public string this[int row, string columnName]
		{
			get
			{
				// An unknown column name gives index -1, which makes the array access throw.
				return data[row][upperColumns.IndexOf(columnName.ToUpperInvariant())];
			}
		}


		public IEnumerable<string> Columns
		{
			get
			{
				return columns;
			}
		}

		public IEnumerable<IEnumerable<string>> Rows
		{
			get
			{
				return data;
			}
		}

		public int RowCount
		{
			get
			{
				return data.Count;
			}
		}
	}
}
