/*
 * Lays a grid out as one flat, position-indexed list of separate items, each with its own
 * presenter: an optional header selection cell, a header row of columns, then per row an optional
 * selection cell followed by one value cell per column. When a selection mode is active every row
 * is NumberOfColumns + 1 positions wide and position 0 is the header selection cell; otherwise
 * rows are NumberOfColumns wide. Initialize must run first: it stores the settings, builds the
 * button, column and row presenters and sets GridId, without which every callback forwarder does
 * nothing. Later updates rebuild the affected presenters and then notify the grid callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
    public class IndividualizingGridTableView<TCell, TColumn, TSelectionCell, THeaderSelectionCell, TGridButtons>
        : IGridTableView
    {
        private readonly Func<IGridIndividualCellPresenter, TCell> _createCell;
        private readonly Func<IGridIndividualColumnPresenter, TColumn> _createColumn;
        private readonly Func<IGridIndividualSelectionCellPresenter, TSelectionCell> _createSelectionCell;
        private readonly Func<IGridIndividualHeaderSelectionCellPresenter, THeaderSelectionCell> _createHeaderSelectionCell;
        private readonly IGridCallback _gridCallback;
        private readonly Action<GridTableRow> _toggleSelection;
        private readonly Action<bool> _selectAll;
        private readonly Func<IGridIndividualButtonPresenter, TGridButtons> _createGridButtons;
        private readonly IGridRowModifier _gridRowModifier;
        private readonly Action<int> _sortAction;

        /// <summary>
        /// Rebuilt on every CreateSource and UpdateMultiselectStatus call; returned at position 0
        /// when a selection mode is active.
        /// </summary>
        private THeaderSelectionCell _headerSelectionCell;
        
        private List<GridTableRow> _rows;

        /// <summary>
        /// Texts and flags for the buttons cell are kept because its presenter takes them at
        /// construction, so any change means building a new one from these fields.
        /// </summary>
        private string _addText;
        private string _deleteText;
        private string _searchText;
        private string _rowsPerPageText;
        private string _showMoreText;

        private bool _allowAdd;
        private bool _allowDelete;
        private bool _showMore;

        private GridRowHeight _rowHeight;
        private bool _deleteEnabled;
        public IGridLayoutFactory LayoutFactory { get; private set; }
        public GridSelectionMode CurrentGridSelectionMode { get; private set; }

        public TGridButtons ButtonsCell { get; private set; }

        public IMaybe<GridInstanceId> GridId { get; private set; } = Actually.No<GridInstanceId>();

        public IndividualizingGridTableView(Func<IGridIndividualCellPresenter, TCell> createCell,
            Func<IGridIndividualColumnPresenter, TColumn> createColumn,
            Func<IGridIndividualSelectionCellPresenter, TSelectionCell> createSelectionCell,
            Func<IGridIndividualHeaderSelectionCellPresenter, THeaderSelectionCell> createHeaderSelectionCell,
            Func<IGridIndividualButtonPresenter, TGridButtons> createGridButtons,
            IGridCallback gridCallback,
            Action<GridTableRow> toggleSelection,
            Action<bool> selectAll,
            IGridRowModifier gridRowModifier,
            Action<int> sortAction)
        {
            _createCell = createCell;
            _createColumn = createColumn;
            _createSelectionCell = createSelectionCell;
            _createHeaderSelectionCell = createHeaderSelectionCell;

            _gridCallback = gridCallback;
            _toggleSelection = toggleSelection;
            _selectAll = selectAll;
            _createGridButtons = createGridButtons;
            _gridRowModifier = gridRowModifier;

            _sortAction = sortAction;
        }
        
        /// <summary>
        /// Counts at most 15 rows of value and selection cells, plus the column headers and the
        /// header selection cell. Example: 3 columns, 20 rows, selection on: min(60, 45) + 3 + 15 +
        /// 1 = 64.
        /// </summary>
        public int TotalVisibleCellCount => NumberOfVisibleValueCells + _columns.Count + _selectionCells.Take(15).Count() + (CurrentGridSelectionMode != GridSelectionMode.None ? 1 : 0); // +1 for header
        private int NumberOfColumns => _columns.Count;

        /// <summary>
        /// Only the first 15 rows, matching the row limit used in TotalVisibleCellCount.
        /// </summary>
        public IReadOnlyList<GridRowId> GridRowIds() => _rows.Select(r => r.RowId).Take(15).ToList();
        private int NumberOfVisibleValueCells => Math.Min(_cells.Sum(c => c.Count), 15 * NumberOfColumns);

        /// <summary>
        /// Position 0 is the header selection cell only with a selection mode; the next positions
        /// are the columns, shifted by one in that case.
        /// </summary>
        public Either<TCell, TColumn, TSelectionCell, THeaderSelectionCell> GetItem(int position)
        {
            if (position == 0 && CurrentGridSelectionMode != GridSelectionMode.None)
                return _headerSelectionCell;

            if (CurrentGridSelectionMode != GridSelectionMode.None)
            {
                if (position < NumberOfColumns + 1)
                    return _columns[position - 1];
            }
            else if (position < NumberOfColumns)
                return _columns[position];

            // With selection, each multiple of NumberOfColumns + 1 begins a row with its selection
            // cell. Example: 3 columns, position 8 gives selection cell 8 / 4 - 1 = 1, the second
            // row.
            if (CurrentGridSelectionMode != GridSelectionMode.None && position % (NumberOfColumns + 1) == 0)
                return _selectionCells[position / (NumberOfColumns + 1) - 1];

            return GetCell(position);
        }

        /// <summary>
        /// Inverse of the selection-cell case in GetItem: row index 1 with 3 columns gives (1 + 1)
        /// * 4 = 8. An unknown row id makes FindIndex return -1, which gives 0.
        /// </summary>
        public int GetIndexForSelectionCell(GridRowId gridRowId) =>
            (_rows.FindIndex(r => r.RowId == gridRowId) + 1) * (NumberOfColumns + 1);

        /// <summary>
        /// First throws InvalidOperationException when no row has this id.
        /// </summary>
        public GridTableRow GetTableRow(GridRowId gridRowId) => _rows.First(r => r.RowId == gridRowId);
        
        public void Initialize(IReadOnlyList<GridTableColumn> columns,
            IReadOnlyList<GridTableRow> rows,
            IMaybe<GridSorting> sorting,
            IGridLayoutFactory layoutFactory,
            GridSelectionMode gridSelectionMode,
            bool isReadOnly,
            bool allowAdd,
            bool allowDelete,
            string addText,
            string deleteText,
            string searchText,
            string rowsPerPageText,
            bool showMore,
            string showMoreText,
            string title,
            string searchFilter,
            bool isBusy,
            bool deleteEnabled,
            SelectednessStatus selectedStatus,
            GridInstanceId gridInstanceId,
            GridRowHeight rowHeight,
            bool supportsCameraScanning,
            Guid controlId)
        {
            _rowHeight = rowHeight;
            _addText = addText;
            _deleteText = deleteText;
            _searchText = searchText;
            _rowsPerPageText = rowsPerPageText;
            _allowAdd = allowAdd;
            _allowDelete = allowDelete;
            _showMoreText = showMoreText;
            _showMore = showMore;
            _deleteEnabled = deleteEnabled;
            GridId = Actually.Yes(gridInstanceId);

            // Set before CreateSource, which reads it to decide the position layout and whether
            // selection cells are built.
            CurrentGridSelectionMode = gridSelectionMode;

            // Built from the passed values before CreateSource runs; later changes of these values
            // rebuild it through UpdateDeleteEnabledness.
            ButtonsCell =
                _createGridButtons(new GridIndividualButtonsCellPresenter(_gridRowModifier, addText, deleteText,
                    searchText, rowsPerPageText, showMoreText, allowAdd, allowDelete, showMore, _deleteEnabled));
            HasMore = showMore;
            CanAddOrDelete = allowAdd | allowDelete;
            LayoutFactory = layoutFactory;
            // Must be set before CreateSource, because each cell presenter receives IsReadOnly
            // combined with the selection mode.
            IsReadOnly = isReadOnly;
            // Columns are created first, since CreateSource builds one value cell per entry of
            // _columns.
            CreateColumns(columns);
            CreateSource(_columns, rows, selectedStatus);
        }
        private void CreateColumns(IReadOnlyList<GridTableColumn> columns)
        {
            _columns = Enumerable.Range(0, columns.Count).Select(i =>
            {
                // Each column captures its own index i, so sorting from that column calls the sort
                // action with that index.
                return _createColumn(new GridIndividualColumnPresenter(columns[i], () => _sortAction(i)));
            }).ToList();
        }

        private void CreateSource(List<TColumn> columns, IReadOnlyList<GridTableRow> rows, SelectednessStatus selectedStatus)
        {
            // A new header selection presenter is created with the given status instead of
            // updating the existing one.
            _headerSelectionCell =
                _createHeaderSelectionCell(new GridIndividualHeaderSelectionCellPresenter(_selectAll, selectedStatus, CurrentGridSelectionMode));

            _rows = rows.ToList();

            // One inner list per row, one value cell per column, so cells are addressed as
            // _cells[row][column].
            _cells = rows.Select(r =>
            {
                return Enumerable.Range(0, columns.Count).Select(i =>
                    new GridIndividualCellPresenter(r, i, _gridRowModifier, _toggleSelection, IsReadOnly && CurrentGridSelectionMode != GridSelectionMode.None)).Select(_createCell).ToList();
            }).ToList();

            // Selection cells are built only when a selection mode is active; otherwise this list
            // is left as it is.
            if (CurrentGridSelectionMode != GridSelectionMode.None)
            {
                _selectionCells = Enumerable.Range(0, rows.Count).Select(r =>
                    _createSelectionCell(new GridIndividualSelectionCellPresenter(_rows[r], _toggleSelection,
                        CurrentGridSelectionMode))).ToList();
            }
        }

        /// <summary>
        /// These forwarders reach the callback only after Initialize has set GridId; before that
        /// they do nothing.
        /// </summary>
        public void DeselectAll() => GridId.IfSome(gridId => _gridCallback.DeselectGridAll(gridId));
        public void SelectAll() => GridId.IfSome(gridId => _gridCallback.SelectGridAll(gridId));
        public void UpdateBusyness(bool busy) => GridId.IfSome(gridId => _gridCallback.UpdateGridBusyness(gridId, busy));

        public void UpdateDeleteEnabledness(bool enabled)
        {
            _deleteEnabled = enabled;
            // The buttons cell presenter is replaced because it holds the enabledness value it was
            // built with.
            ButtonsCell = _createGridButtons(new GridIndividualButtonsCellPresenter(_gridRowModifier, _addText, _deleteText, _searchText, _rowsPerPageText, _showMoreText, _allowAdd, _allowDelete, _showMore, _deleteEnabled));
            GridId.IfSome(gridId => _gridCallback.UpdateGridDeleteEnabledness(gridId, enabled));
        }

        public void UpdateMultiselectStatus(SelectednessStatus selectedStatus)
        {
            _headerSelectionCell = _createHeaderSelectionCell(new GridIndividualHeaderSelectionCellPresenter(_selectAll, selectedStatus, CurrentGridSelectionMode));
            GridId.IfSome(gridId => _gridCallback.UpdateGridMultiselectStatus(gridId, selectedStatus));
        }

        /// <summary>
        /// The rows are rebuilt from the given list, an empty one included, and the header
        /// selection is reset to None.
        /// </summary>
        public void UpdateRows(IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting, bool showMore, string showMoreText)
        {
			// The buttons cell is rebuilt only when the show-more text or flag changed; going
			// through UpdateDeleteEnabledness also notifies the callback with the current delete
			// state.
			if (_showMoreText != showMoreText || _showMore != showMore)
			{
				_showMoreText = showMoreText;
            	_showMore = showMore;
            	UpdateDeleteEnabledness(_deleteEnabled);
			}

            // Rows rebuild with selection status None, after which the grid callback is asked to
            // refresh.
            CreateSource(_columns, rows, SelectednessStatus.None);
            GridId.IfSome(gridId => _gridCallback.RefreshGrid(gridId));
        }

        public void EditRow(IGridDetailPresenter presenter)
        {
            //NOP: Handled within grid
        }

        public void UpdateAllowAddEnabledness(bool enabled)
        {
            //NOP: Handled within grid
        }

        public void ValueChanged()
        {
            //NOP: Survey must handle it
        }

        public void UpdateSelectedness(GridRowId rowId) => GridId.IfSome(gridId => _gridCallback.UpdateGridSelectedness(gridId, rowId));

        public GridRowHeight RowHeight => _rowHeight;

        /// <summary>
        /// With selection, a row spans NumberOfColumns + 1 positions and subtracting 1 skips both
        /// the header row and the leading selection cell. Example: 3 columns, position 5 gives row
        /// 0, column 0. Without selection, position 7 gives row 7 / 3 - 1 = 1, column 1.
        /// </summary>
        private TCell GetCell(int position)
        {
            int row;
            int column;
            if (CurrentGridSelectionMode != GridSelectionMode.None)
            {
                row = position / (NumberOfColumns + 1) - 1;
                column = position % (NumberOfColumns + 1) - 1;
            }
            else
            {
                row = position / NumberOfColumns - 1;
                column = position % NumberOfColumns;
            }

            return _cells[row][column];
        }

        /// <summary>
        /// Replaced as a whole by CreateSource on every Initialize and UpdateRows call.
        /// </summary>
        private List<List<TCell>> _cells = new List<List<TCell>>();
        private List<TColumn> _columns = new List<TColumn>();
        private List<TSelectionCell> _selectionCells = new List<TSelectionCell>();

        public bool IsReadOnly { get; private set; }

        public bool HasMore { get; private set; }
        public bool CanAddOrDelete { get; private set; }
    }
}
