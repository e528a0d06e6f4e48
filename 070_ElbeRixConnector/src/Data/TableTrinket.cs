/*
 * Keeps an in-memory table of trinkets, building a name-to-index lookup once from the column
 * names. Indexers return a cell by position or by column name, or a whole row as a name-to-trinket
 * dictionary. ToNativeType projects rows into dictionaries of native values.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ElbeRix.Connector.Data
{
    [Serializable]
    public class TableTrinket : Trinket
    {
        private List<List<Trinket>> rows;
        private List<string> columnNames;
        private Dictionary<string, int> columnIndexes;

        /// <summary>
        /// Duplicate column names throw ArgumentException; row lengths are not checked against the
        /// column count.
        /// </summary>
        public TableTrinket(IEnumerable<string> columns, IEnumerable<IEnumerable<Trinket>> data)
        {
            columnNames = columns.ToList();
            columnIndexes =
                columnNames.Select((c, i) => new {Name = c, Index = i}).ToDictionary(x => x.Name, x => x.Index);
            rows = data.Select(r => r.ToList()).ToList();
        }

        public int ColumnCount { get { return columnNames.Count; } }
        public int RowCount { get { return rows.Count; } }

        public IEnumerable<int> RowIndexes
        {
            get { return Enumerable.Range(0, RowCount); }
        }

        public IEnumerable<string> ColumnNames { get { return columnNames; } }

        public Trinket this[int row, int column]
        {
            get { return rows[row][column]; }
        }

        public Trinket this[int row, string columnName]
        {
            get { return rows[row][GetColumnIndex(columnName)]; }
        }

        public IDictionary<string, Trinket> this[int row]
        {
            get
            {
                var rowTrinkets = rows[row];
                // Columns A,B and row (x,y) give {A:x, B:y}; a row shorter than ColumnCount
                // throws.
                return Enumerable.Range(0, ColumnCount).ToDictionary(i => GetColumnName(i), i => rowTrinkets[i]);
            }
        }

        public string GetColumnName(int columnIndex)
        {
            return columnNames[columnIndex];
        }

        public int GetColumnIndex(string columnName)
        {
            // An unknown name throws KeyNotFoundException.
            return columnIndexes[columnName];
        }

         public TableTrinketReader GetReader()
        {
            return new TableTrinketReader(this);
        }

        public override object ToNativeType()
        {
            // Deferred: the conversion reruns on every enumeration of the result.
            return
                rows
                .Select(r => Enumerable.Range(0, ColumnCount).ToDictionary(i => GetColumnName(i), i => r[i].ToNativeType()));
        }

    }
}
