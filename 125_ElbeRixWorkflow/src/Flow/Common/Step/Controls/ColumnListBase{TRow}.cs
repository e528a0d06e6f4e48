/*
 * Stores the rows of a column-based list in a dictionary keyed by each row's Guid, with cells held
 * as strings indexed by column position. New rows come from the subclass's CreateRow. When
 * UseChangeTracking is on, edits and removals set RowState instead of dropping data, and
 * GetRowDictionary reports that state per row. __Rows flattens the dictionary to a list and
 * rebuilds it from one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Common.Step.Controls.Columns;

namespace ElbeRix.Flow.Common.Step.Controls
{
    public abstract class ColumnListBase<TRow> : ColumnListBase where TRow : ColumnListBase.Row
    {
        /// <summary>
        /// Each key equals the Guid stored on its row; AddRow and the __Rows setter both keep that
        /// true.
        /// </summary>
        private Dictionary<Guid, TRow> data = new Dictionary<Guid, TRow>();

        protected abstract TRow CreateRow();

        public bool AllowAddRows { get; set; }
        public bool AllowDeleteRows { get; set; }







        public string this[Guid rowGuid, int col]
        {
            get
            {
                return GetRow(rowGuid).Cells[col];
            }
            set
            {
                TRow row = GetRow(rowGuid);
                var oldValue = row.Cells[col];
                if (value != oldValue)
                {
                    row.Cells[col] = value;
                    // Only an Unchanged row moves to Changed, so an Added row stays Added and a
                    // Removed row stays Removed. Writes to computed columns never change the
                    // state, and writing identical text is a no-op.
                    if (UseChangeTracking && row.RowState == RowState.Unchanged
                        && !(ColumnDefinitions[col] is ComputedColumnDefinition))
                    {
                        row.RowState = RowState.Changed;
                    }
                }
            }
        }


        public override Row GetRowBase(Guid rowId)
        {
            return this[rowId];
        }



        public Row this[Guid rowGuid]
        {
            get { return GetRow(rowGuid); }
        }


        /// <summary>
        /// This includes rows marked Removed under change tracking, and the order follows the
        /// dictionary, not insertion.
        /// </summary>
        public IEnumerable<Guid> RowsGuids
        {
            get
            {
                return data.Select(kv => kv.Value.Guid);
            }
        }


        public int RowCount
        {
            get
            {
                return data.Count;
            }
        }




        public override Guid AddRow()
        {
            // One empty string per column defined at this moment. With three columns, the row
            // starts as three empty cells.
            var rowCells = Enumerable.Repeat("", ColumnDefinitions.Count).ToList();
            var rowId = Guid.NewGuid();
            var row = CreateRow();
            row.Cells = rowCells;
            row.RowState = RowState.Added;
            row.Guid = rowId;
            data.Add(rowId, row);
            return rowId;
        }


        public override bool RemoveRow(Guid rowId)
        {
            TRow row = GetRow(rowId);
            // Under tracking, a row that was already stored is only marked Removed and is still
            // counted by RowCount and RowsGuids; false signals it was kept. A row still in the
            // Added state is deleted outright, and true is returned.
            if (UseChangeTracking && row.RowState != RowState.Added)
            {
                row.RowState = RowState.Removed;
                return false;
            }
            else
            {
                data.Remove(row.Guid);
                return true;
            }
        }









        public Dictionary<string, string> GetRowDictionary(Guid rowGuid)
        {
            TRow row = GetRow(rowGuid);
            // Keys are column names, so two columns with the same name make ToDictionary throw
            // ArgumentException. Checkbox cells become "0" when null, empty or "false" in any
            // casing, and "1" for anything else, for example "True" or "x".
            Dictionary<string, string> retval = ColumnDefinitions
                .Select((c, i) => new { c.Name, i })
                .ToDictionary(c => c.Name, c =>
                    ColumnDefinitions[c.i] is CheckboxColumnDefinition
                        ? (string.IsNullOrEmpty(row.Cells[c.i]) || string.Equals(row.Cells[c.i], bool.FalseString, StringComparison.OrdinalIgnoreCase) ? "0" : "1")
                        : row.Cells[c.i]);

            if (UseChangeTracking)
            {
                // A column named RowState would collide with this key and make Add throw.
                retval.Add("RowState", row.RowState.ToString());
            }
            return retval;
        }

        private TRow GetRow(Guid rowGuid)
        {
            // The dictionary indexer already throws KeyNotFoundException for a missing Guid. The
            // check below fires only when a key maps to null.
            TRow retval = data[rowGuid];
            if (retval == null) throw new KeyNotFoundException("No row with the given GUID exists");
            return retval;
        }

        public List<TRow> __Rows //Used for both serialization and deserialization
        {
            get
            {
                return data.Select(kv => kv.Value).ToList();
            }
            set
            {
                // Duplicate Guids in the incoming list throw ArgumentException. The row objects
                // are shared with the list, not copied.
                data = value
                    .ToDictionary(k => k.Guid, v => v);
            }
        }
    }
}
