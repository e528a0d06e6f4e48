/*
 * Holds grid rows keyed by identifier and handles their deletion and selection. Rows the user
 * added are dropped from the dictionary on delete. Other rows stay with state Removed, so
 * DeletedRows can still report them while VisibleRows hides them. The constructor flags decide
 * whether one or several rows can be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class GridRowCollection
    {
        readonly bool _allowDelete;
        readonly bool _supportSelection;
        readonly bool _supportMultiSelection;
        /// <summary>
        /// Keyed by GridRow.Identifier; Add throws on a duplicate identifier, and an unknown id
        /// throws KeyNotFoundException from the indexer.
        /// </summary>
        readonly Dictionary<Guid, GridRow> _rows = new Dictionary<Guid, GridRow>();

        public GridRowCollection(bool allowDelete, bool supportSelection, bool supportMultiSelection)
        {
            _allowDelete = allowDelete;
            _supportSelection = supportSelection;
            _supportMultiSelection = supportMultiSelection;
        }

        public void Add(GridRow row)
        {
            _rows.Add(row.Identifier, row);
        }

        /// <summary>
        /// A removed Added row leaves no trace, so it never shows up in DeletedRows.
        /// </summary>
        internal void Delete(Guid rowId)
        {
            var row = _rows[rowId];
            if (row.State == GridRowState.Added)
            {
                // rows created by the user do not need deletion - only visual removal
                _rows.Remove(row.Identifier);
            }
            else
            {
                row.State = GridRowState.Removed;
            }
        }

        public void ClearAllSelection()
        {
            _rows.Values.Where(r => r.IsSelected)
                .ForEach(r => r.SetSelection(false));
        }

        /// <summary>
        /// canSelect holds when selection or deletion is enabled, or when the row was added by the
        /// user. Without multi-selection, a disallowed request is ignored, and an allowed one first
        /// clears every selection, so at most one row ends up selected. With multi-selection the
        /// request is applied directly.
        /// </summary>
        public void SetSelection(Guid rowId, bool selected)
        {
            var canSelect = _supportSelection || _allowDelete || GetRow(rowId).State == GridRowState.Added;
            if (!canSelect && !_supportMultiSelection)
            {
                // do not process the set selection request
                return;
            }

            if (canSelect && !_supportMultiSelection)
            {
                // clear all of the rows before setting one specific
                _rows.Values.Where(r => r.IsSelected)
                    .ForEach(r => r.SetSelection(false));
            }

            // call row so set the row selection
            _rows[rowId]?.SetSelection(selected);
        }

        /// <summary>
        /// Counts by enumerating, so each call walks every row.
        /// </summary>
        public int VisibleCount => VisibleRows.Count();
        public IEnumerable<GridRow> VisibleRows => _rows.Values.Where(r => r.State != GridRowState.Removed);
        public IEnumerable<GridRow> DeletedRows => _rows.Values.Where(r => r.State == GridRowState.Removed);
        public IEnumerable<GridRow> AllRows => _rows.Values;
        public GridRow this[Guid rowId] => GetRow(rowId);

        GridRow GetRow(Guid id)
        {
            return _rows[id];
        }
    }
}
