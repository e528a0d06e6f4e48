/*
 * Holds tabular string data in memory as a list of column names plus rows appended as arrays. Rows
 * can be read by index, and cells by index or by column name ignoring case. Row lengths are not
 * checked against the column count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Runtime.Util
{
    internal class CsvDataSet
    {
        List<string> columns;
        List<string> upperColumns;
        List<string[]> data;

        public CsvDataSet(IEnumerable<string> columns)
        {
            this.columns = columns.ToList();
            // Upper-casing uses the invariant culture, so matching does not depend on the current one.
            this.upperColumns = columns.Select(c => c.ToUpperInvariant()).ToList();
            this.data = new List<string[]>();
        }

        public void AppendRecord(IEnumerable<string> values)
        {
            // The values are copied into a new array, so the stored row does not depend on the
            // caller's sequence.
            this.data.Add(values.ToArray());
        }

        public IEnumerable<string> this[int row]
        {
            get
            {
                return this.data[row];
            }
        }

        public string this[int row, int col]
        {
            get
            {
                return this.data[row][col];
            }
        }

        public string this[int row, string columnName]
        {
            get
            {
                // Both sides are upper-cased: with columns "Name" and "id", asking for "ID" finds
                // index 1. A duplicate name resolves to its first column, and an unknown name
                // gives index -1, so the array access throws.
                return this.data[row][this.upperColumns.IndexOf(columnName.ToUpperInvariant())];
            }
        }

        public IEnumerable<string> Columns
        {
            get
            {
                return this.columns;
            }
        }

        public IEnumerable<IEnumerable<string>> Rows
        {
            get
            {
                return this.data;
            }
        }

        public int RowCount
        {
            get
            {
                return this.data.Count;
            }
        }
    }
}
