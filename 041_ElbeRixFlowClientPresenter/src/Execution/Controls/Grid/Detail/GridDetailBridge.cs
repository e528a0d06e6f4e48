/*
 * Holds the single row that a detail page edits, together with one cell selector and one refresh
 * receiver per column of that row. Create builds the bridge and awaits the first SelectRow, so the
 * lists are filled before the caller gets it. Each cell's change callback republishes the
 * receivers of dependent columns, restyles the row and calls the value-changed action. Navigation
 * and delete pick the next row by its index in the querist's row ids, and a version counter makes
 * a selection that is overtaken by a later one leave the lists untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public class GridDetailBridge
        : IGridDetailQuerist
        , IGridDetailMutator
    {
        private readonly IGridQuerist _querist;
        private readonly IGridMutator _mutator;
        private readonly ILoadMask _loadMask;
        private readonly System.Action _valueChangedAction;
        private IMaybe<GridRowId> _rowId = Actually.No<GridRowId>();
        private readonly List<IGridCellSelector> _selectors = new List<IGridCellSelector>();
        private readonly List<Receiver> _refreshReceivers = new List<Receiver>();
        /// <summary>
        /// Counts selection changes; SelectRow and SelectNoRow both raise it, so a SelectRow still
        /// awaiting a cell can see it has been superseded.
        /// </summary>
        private int _selectionVersion;

        public static async Task<GridDetailBridge> Create(IGridQuerist querist, IGridMutator mutator, GridRowId rowId, ILoadMask loadMask, System.Action valueChangedAction)
        {
            var bridge = new GridDetailBridge(querist, mutator, loadMask, valueChangedAction);
            await bridge.SelectRow(rowId);
            return bridge;
        }

        private GridDetailBridge(IGridQuerist querist, IGridMutator mutator, ILoadMask loadMask, System.Action valueChangedAction)
        {
            _querist = querist;
            _mutator = mutator;
            _loadMask = loadMask;
            _valueChangedAction = valueChangedAction;
        }
        /// <summary>
        /// Both lists are built aside and swapped in only when complete and still the latest
        /// selection, so indexes always match the columns of the newly selected row.
        /// </summary>
        private async Task SelectRow(GridRowId rowId)
        {
            var version = ++_selectionVersion;
            // The row id changes at once, so queries such as CurrentRow and HasNext already refer
            // to the new row while the old selectors are still shown.
            _rowId = rowId.ToSome();
            var refreshReceivers = new List<Receiver>();
            var selectors = new List<IGridCellSelector>();
            foreach (var columnIndex in Enumerable.Range(0, _querist.NumberOfColumns()))
            {
                var refresh = new Receiver();
                refreshReceivers.Add(refresh);
                var selector = await _querist.SelectorForCell(rowId, columnIndex, async () =>
                {
                    // Captured rowId and columnIndex tie the callback to the row it was built for;
                    // RefreshDependentColumns ignores it once another row is selected.
                    RefreshDependentColumns(rowId, columnIndex);
                    await _mutator.UpdateRowStyle(rowId);
                    _valueChangedAction();
                }, refresh, _loadMask);
                // If another SelectRow or SelectNoRow ran during the await, this pass stops, and
                // the newer selection fills the lists instead.
                if (version != _selectionVersion)
                    return;
                selectors.Add(selector);
            }
            _refreshReceivers.Clear();
            _refreshReceivers.AddRange(refreshReceivers);
            _selectors.Clear();
            _selectors.AddRange(selectors);
        }
        private void RefreshDependentColumns(GridRowId rowId, int updatedColumnIndex)
        {
            // Guards against callbacks from cells of an earlier row, whose column indexes would
            // otherwise refresh the wrong row's receivers.
            if (!_rowId.ValueEquals(rowId))
                return;
            // For example, if column 3 lists columns 5 and 6 as dependent, editing column 3
            // publishes on receivers 5 and 6.
            ForAllDependentColumns(updatedColumnIndex, col => _refreshReceivers[col].Publish());
        }
        private void ForAllDependentColumns(int column, System.Action<int> action)
        {
            foreach (var dependentColumn in _querist.DependentColumnIndexes(column))
                action(dependentColumn);
        }
        /// <summary>
        /// Used when the last row is deleted; raising the version also makes any SelectRow still
        /// running discard its results.
        /// </summary>
        private void SelectNoRow()
        {
            _selectionVersion++;
            _rowId = Actually.No<GridRowId>();
            _refreshReceivers.Clear();
            _selectors.Clear();
        }
        public IEnumerable<IGridCellSelector> CellSelectors() => _selectors;
        public int TotalRows() => _querist.NumberOfRows();
        /// <summary>
        /// Gives a 1-based position for the title: the first row gives 1, and no selected row gives
        /// -1 + 1 = 0.
        /// </summary>
        public int CurrentRow() => CurrentRowIndex() + 1;
        /// <summary>
        /// False when there are no rows or no selected row; otherwise true unless the selected row
        /// is the last one.
        /// </summary>
        public bool HasNext() => TotalRows() > 0 && _rowId.Select(rowId => _querist.RowIdAtIndex(_querist.NumberOfRows() - 1) != rowId).Otherwise(false);
        public bool HasPrevious() => TotalRows() > 0 && _rowId.Select(rowId => _querist.RowIdAtIndex(0) != rowId).Otherwise(false);
        public bool IsDeletable() => _rowId.Select(rowId => _querist.IsDeletable(rowId)).Otherwise(false);
        public ColorCode ThemeColorCodeForButton() => _querist.ThemeColorCodeForButton();

        /// <summary>
        /// Returns -1 when no row is selected; the shown code gives no result for an id that is
        /// missing from RowIds.
        /// </summary>
        private int CurrentRowIndex() => _rowId.Select(rowId => _querist.RowIds().FirstIndexWhere(id => id == rowId)).Otherwise(-1);

        public void MoveToNext()
        {
            if (HasNext())
                SelectRow(_querist.RowIdAtIndex(CurrentRowIndex() + 1));
        }
        public void MoveToPrevious()
        {
            if (HasPrevious())
                SelectRow(_querist.RowIdAtIndex(CurrentRowIndex() - 1));
        }
        public void Delete() => _rowId.IfSome(rowId =>
        {
            // The index is read before deleting, because the deleted row can no longer be found
            // afterwards.
            var currRow = CurrentRowIndex();
            _mutator.DeleteRow(rowId);
            if (TotalRows() == 0)
                SelectNoRow();
            else
                SelectRow(_querist.RowIdAtIndex(Math.Min(currRow, TotalRows() - 1)));
        });
    }
}
