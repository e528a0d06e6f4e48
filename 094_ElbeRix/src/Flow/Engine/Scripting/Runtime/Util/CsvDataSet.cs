/*
 * Holds parsed CSV data in memory: the column names and the rows, each stored as a string array.
 * Cells can be read by row and column index, or by row and column name with case ignored.
 */
namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CsvDataSet
    {
        private readonly List<string> columns;
        /// <summary>
        /// Upper-cased copy of the column names, kept in the same order so that an index found here
        /// is also the index into each row array.
        /// </summary>
        private readonly List<string> upperColumns;
        private readonly List<string[]> data;

        public CsvDataSet(IEnumerable<string> columns)
        {
            this.columns = columns.ToList();
            this.upperColumns = columns.Select(c => c.ToUpper()).ToList();
            this.data = new List<string[]>();
        }

        public void AppendRecord(IEnumerable<string> values)
        {
            // The record is not checked against the column count. It is copied into its own array,
            // so a caller may clear and reuse the list it passed.
            data.Add(values.ToArray());
        }

        public IEnumerable<string> this[int row]
        {
            get { return data[row]; }
        }

        public string this[int row, int col]
        {
            get { return data[row][col]; }
        }

        public string this[int row, string columnName]
        {
            // Both sides are upper-cased, so 'Name' finds a column 'NAME'. An unknown name makes
            // IndexOf return -1, and indexing the array with -1 throws.
            get { return data[row][upperColumns.IndexOf(columnName.ToUpper())]; }
        }

        public IEnumerable<string> Columns
        {
            get { return columns; }
        }

        public IEnumerable<IEnumerable<string>> Rows
        {
            // Returns a copy of the row list, so rows appended later do not show up in an
            // enumeration already handed out. The row arrays themselves are shared.
            get { return data.ToList().Cast<IEnumerable<string>>(); }
        }

        public int RowCount
        {
            get { return data.Count; }
        }
    }
}
