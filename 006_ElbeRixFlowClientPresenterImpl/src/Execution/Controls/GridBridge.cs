/*
 * Adapts a grid item from the flow engine to the grid control's query and mutation interfaces, so
 * the control can read columns, rows, cells and colours and can select, add, delete, sort, filter
 * and scan rows. The control addresses columns by their position among the visible columns, and
 * the class maps that position to the model column on every call. Reads of single rows go to the
 * full row set on the item. Counts and row-at-index lookups go through a filtered and sorted view,
 * and each filter or sort change replaces that view. Mutations end by calling the value-changed
 * callback.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GridRowHeight = ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowHeight;
using TextAlignment = ElbeRix.Flow.Client.Presenter.Shared.Typography.TextAlignment;
using TemplateRowHeight = ElbeRix.Flow.Engine.Model.UI.GridRowHeight;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GridBridge : Bridge, IGridQuerist, IGridMutator
    {
        private readonly Action _valueChangedAction;
        private readonly GridItem _item;
        /// <summary>
        /// Filtered and sorted view of the item's rows. It is replaced, not changed in place,
        /// whenever the filter or sorting changes, so row indexes are only valid against the view
        /// that is current.
        /// </summary>
        private QueriedGridRowCollection _rows;
        /// <summary>
        /// Model column indexes of the visible columns, in column order. A display index is a
        /// position in this list: with columns A (visible), B (hidden) and C (visible), the list is
        /// [0, 2], so display index 1 means model column 2.
        /// </summary>
        private readonly List<int> _visibleColumns;
        private readonly GridColumnAlignmentMapper _alignmentMapper = new GridColumnAlignmentMapper();
        private readonly GridDisplayValueMapper _displayValueMapper = new GridDisplayValueMapper();
        private readonly GridColumnTypeMapper _columnTypeMapper = new GridColumnTypeMapper();

        /// <summary>
        /// Table mode uses the weak converter for rows and the medium converter for cells.
        /// Record-per-page mode uses the strong converter for both.
        /// </summary>
        private readonly StyleTemplateToColorCodeConverter _tableRowStyleConverter = new StyleTemplateToColorCodeConverter(new WeakItemStyleToColorConverter());
        private readonly StyleTemplateToColorCodeConverter _tableCellStyleConverter = new StyleTemplateToColorCodeConverter(new MediumItemStyleToColorConverter());
        private readonly StyleTemplateToColorCodeConverter _recordRowStyleConverter = new StyleTemplateToColorCodeConverter(new StrongItemStyleToColorConverter());
        private readonly StyleTemplateToColorCodeConverter _recordCellStyleConverter = new StyleTemplateToColorCodeConverter(new StrongItemStyleToColorConverter());

        private readonly ColorCode _buttonColorCode;

        /// <summary>
        /// Optional publisher that is told about data changes before a cell's update action runs.
        /// </summary>
        private readonly IMaybe<IPublisher> _dataChangePublisher;

        public GridBridge(GridItem item, Guid executionId, Action valueChangedAction, IExceptionCatcher exceptionCatcher, ColorCode buttonColorCode, IMaybe<IPublisher> dataChangePublisher)
            : base(exceptionCatcher)
        {
            _buttonColorCode = buttonColorCode;
            _dataChangePublisher = dataChangePublisher;
            // Visibility and scannability are read once here, so the index lists match the columns
            // as they are at construction.
            _visibleColumns =
                item
                .Columns
                .Select((c, i) => new { Col = c, Index = i })
                .Where(x => x.Col.IsVisible)
                .Select(x => x.Index)
                .ToList();
            _scannableColumns =
                item
                .Columns
                .Select((c, i) => new { Col = c, Index = i })
                .Where(x => x.Col.IsScannable)
                .Select(x => x.Index)
                .ToList();
            // The first view has an empty search filter, the template's intrinsic sorting and no
            // external filter.
            _rows = QueriedGridRowCollection.Create(item, string.Empty, item.IntrinsicSorting, Actually.No<Predicate<GridRow>>());
            _item = item;
            _valueChangedAction = valueChangedAction;
            ExecutionId = executionId;
        }

        public Guid ExecutionId { get; }

        public string DisplayValueOfCell(GridRowId rowId, int columnIndex)
        {
            return _item.Rows[rowId][_visibleColumns[columnIndex]].Accept(_displayValueMapper);
        }

        /// <summary>
        /// Swaps the view synchronously. Unlike the search filter and sorting changes, this is not
        /// wrapped in AsyncFunc.
        /// </summary>
        protected void ChangeExternalFilter(IMaybe<Predicate<GridRow>> externalFilter)
        {

            _rows = _rows.ChangeExternalFilter(externalFilter);
        }

        /// <summary>
        /// Defaults to true. Subclasses can override it to lock rows, and SelectorForCell awaits it
        /// once per call.
        /// </summary>
        protected virtual ValueTask<bool> IsRowEditable(GridRowId rowId)
        {
            return new ValueTask<bool>(true);
        }

        public virtual async Task<IGridCellSelector> SelectorForCell(GridRowId rowId, int columnIndex, Func<Task> valueUpdateAction, ISubscribable refreshValueSubscribable, ILoadMask loadMask)
        {

            GridCell cell = _item.Rows[rowId][_visibleColumns[columnIndex]];

            // Wraps the update action so the publisher, if present, is notified before the
            // caller's update runs. With no publisher, only the update runs.
            Func<Task> wrappedUpdateAction = new Func<Task>(() =>
            {
                _dataChangePublisher.IfSome(pub => pub.Publish());
                return valueUpdateAction();
            });

            return
                cell
                .Accept(
                    new GridCellSelectorFactory(
												wrappedUpdateAction,
												refreshValueSubscribable,
												loadMask,
                        await IsRowEditable(rowId))

                        );
        }

        public Guid Identifier()
        {
            return _item.Template.Identity;
        }

        public bool IsReadOnly()
        {
            return _item.Template.IsReadOnly;
        }

        public bool SupportsMultiRowSelection()
        {
            return _item.MultiSelect;
        }

        public bool AcceptOnSelect()
        {
            return _item.AcceptOnSelect;
        }

        public bool IsRowSelected(GridRowId rowId)
        {
            return _item.Rows[rowId].IsSelected;
        }

        public int NumberOfColumns()
        {
            return _visibleColumns.Count;
        }

        /// <summary>
        /// Counts rows in the filtered view. NumberOfRowsWithoutFilter counts the item's visible
        /// rows and ignores the search and external filters.
        /// </summary>
        public virtual int NumberOfRows()
        {
            return _rows.Count;
        }

        public int NumberOfRowsWithoutFilter()
        {
            return _item.Rows.VisibleCount;
        }

        /// <summary>
        /// Indexes into the current filtered and sorted view, so the same index can give a
        /// different row after ChangeFilter or ChangeSorting.
        /// </summary>
        public virtual GridRowId RowIdAtIndex(int rowIndex)
        {
            return _rows[rowIndex].Identifier;
        }

        /// <summary>
        /// Enumerated lazily over the item's visible rows, not the filtered view, so selected rows
        /// that the filter hides are included.
        /// </summary>
        public IEnumerable<GridRowId> SelectedRows()
        {
            return
                _item
                    .Rows
                    .VisibleRows
                    .Where(x => x.IsSelected)
                    .Select(r => (GridRowId)r.Identifier);
        }
        /// <summary>
        /// Maps the column to its model index, asks for its dependent columns, keeps the visible
        /// ones and turns each back into a display index. It does this by finding the column's
        /// Ordinal in the visible column list.
        /// </summary>
        public IEnumerable<int> DependentColumnIndexes(int columnIndex)
        {
            return
                _item
                .Columns
                .GetDependentColumns(
                    _item.Columns[_visibleColumns[columnIndex]])
                .Where(col => col.IsVisible)
                .Select(col => _visibleColumns.IndexOf(col.Ordinal));

        }

        public bool SupportsRowSelection()
        {
            return _item.IsSelectable;
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        public string TitleOfColumn(int index)
        {

            return _item.Columns[_visibleColumns[index]].Title;
        }

        public bool IsColumnEditable(int index)
        {
            return _item.Columns[_visibleColumns[index]].Editable;
        }

        public void SetSelected(GridRowId rowId, bool selected)
        {
            SetSelected(rowId, selected, true);
        }

        /// <summary>
        /// Batch operations pass false so they can raise the value-changed callback once at the end
        /// instead of once per row.
        /// </summary>
        private void SetSelected(GridRowId rowId, bool selected, bool invokeValueChangedAction)
        {
            _item.Rows.SetSelection(rowId, selected);

            if (invokeValueChangedAction)
                _valueChangedAction();
        }

        public virtual void DeleteRow(GridRowId rowId)
        {
            _rows.Delete(rowId);
            _valueChangedAction();
        }

        /// <summary>
        /// Joins the execution id and template identity as "executionId/identity", so the same
        /// template gives a different id in each execution.
        /// </summary>
        public GridInstanceId InstanceIdentifier()
        {
            return new GridInstanceId(string.Format("{0}/{1}", ExecutionId, _item.Template.Identity));
        }

        public ColumnSizeMode SizeModeForColumn(int columnIndex)
        {

            // Any size not listed here becomes Medium.
            switch (_item.Columns[_visibleColumns[columnIndex]].Size)
            {
                case GridColumnSize.Small: return ColumnSizeMode.Small;
                case GridColumnSize.Medium: return ColumnSizeMode.Medium;
                case GridColumnSize.Large: return ColumnSizeMode.Large;
                default: return ColumnSizeMode.Medium;

            }
        }

        public ColumnTextMode TextModeForColumn(int columnIndex)
        {

            switch (_item.Columns[_visibleColumns[columnIndex]].SizeMode)
            {
                case GridColumnSizeMode.Grow:
                    return ColumnTextMode.Growing;
                case GridColumnSizeMode.Classical:
                    return ColumnTextMode.Clipped;
                case GridColumnSizeMode.AsListed:
                    return ColumnTextMode.Plain;
                default: return ColumnTextMode.Plain;

            }
        }

        /// <summary>
        /// Rows with the Inserted state can always be deleted, even when the item does not allow
        /// deletion.
        /// </summary>
        public bool IsDeletable(GridRowId rowId)
        {
            return _item.AllowDelete || _item.Rows[rowId].State == GridRowState.Inserted;
        }

        public TextAlignment AlignmentForColumn(int column)
        {
            return _item.Columns[_visibleColumns[column]].Accept(_alignmentMapper);
        }

        public GridColumnType ColumnType(int columnIndex)
        {
            return _item.Columns[_visibleColumns[columnIndex]].Accept(_columnTypeMapper);
        }

        public bool IsEditable(GridRowId rowId)
        {
            return _item.Rows[rowId].IsReadOnly == false;
        }

        public string SearchFilter()
        {
            return _rows.Filter;
        }

        /// <summary>
        /// Maps the model column id in the sorting back to a display index through its Ordinal's
        /// position in the visible column list.
        /// </summary>
        public IMaybe<GridSorting> Sorting()
        {
            return _rows.Sorting.Select(s => new GridSorting(
                _visibleColumns.IndexOf(_item.Columns[s.ColumnId].Ordinal), s.Descending));
        }

        /// <summary>
        /// Unsorted order is offered only when the template has no intrinsic sorting to fall back
        /// on.
        /// </summary>
        public bool ShouldAllowUnsorted()
        {
            return _item.IntrinsicSorting.IsNone();
        }

        public async Task ChangeSorting(IMaybe<GridSorting> sorting)
        {
            // Converts the display column index to the model column's identity before the view
            // re-sorts. If AsyncFunc gives no result, Otherwise keeps the view held at that point.
            _rows =
                (await AsyncFunc(() =>
                    _rows.ChangeSorting(
                        sorting: sorting.Select(s =>
                            new GridSortingInfo(
                                columnId: _item.Columns[_visibleColumns[s.ColumnIndex]].Identity,
                                descending: s.Descending)))))
                .Otherwise(_rows);
        }

        public async Task ChangeFilter(string filter)
        {
            // Same fallback as ChangeSorting: the view is only replaced when the wrapped filter
            // change returns one.
            _rows =
                (await AsyncFunc(() =>
                _rows.ChangeFilter(filter)))
                .Otherwise(_rows);
        }

        public bool AllowAdd()
        {
            return _item.AllowAdd;
        }

        public virtual ValueTask<bool> AllowAddEnabled()
        {

            return new ValueTask<bool>(_item.AllowAdd);
        }

        public bool AllowDelete()
        {
            return _item.AllowDelete;
        }

        /// <summary>
        /// Appends the row to the view inside AsyncTask, and raises the value-changed callback only
        /// after the append completes.
        /// </summary>
        public virtual async Task AddRow(GridRowId rowId)
        {

            await AsyncTask(async () =>
            {
                await _rows.Append(rowId);
                _valueChangedAction();
            });

        }

        public void DeleteSelectedRows()
        {
            // ToList takes a snapshot of the selected rows before any deletion. Each DeleteRow
            // raises the value-changed callback, so deleting n rows raises it n times.
            SelectedRows().ToList().ForEach(DeleteRow);
        }

        /// <summary>
        /// Runs the action and then raises the value-changed callback once, whatever the action
        /// did.
        /// </summary>
        private void Mutate(Action action)
        {
            action();
            _valueChangedAction();
        }

        public void SelectAllRows()
        {
            Mutate(() =>
            {
                // Only the rows in the current view are selected. Rows hidden by the filter keep
                // their selection.
                _rows.ForEach(r => SetSelected(r.Identifier, true, false));
            });
        }

        public void DeselectAllRows()
        {
            Mutate(() =>
            {
                _rows.ForEach(r => SetSelected(r.Identifier, false, false));
            });
        }

        public Task UpdateRowStyle(GridRowId rowId)
        {
            return _item.Rows[rowId].UpdateRowStyle();
        }

        public GridRowId NewRowId()
        {
            // A new random Guid, which becomes a GridRowId through conversion.
            return Guid.NewGuid();
        }

        public IMaybe<ColorCode> ColorForRow(GridViewMode gridViewMode, GridRowId rowId)
            => GetRowStyleConverter(gridViewMode).Get(_item.Rows[rowId].Style);

        public IMaybe<ColorCode> ColorForCell(GridViewMode gridViewMode, GridRowId rowId, int columnIndex)
            => GetCellStyleConverter(gridViewMode).Get(_item.Rows[rowId][_visibleColumns[columnIndex]].CellColor);

        /// <summary>
        /// Any view mode other than RecordPerPage, including unknown ones, uses the table
        /// converter.
        /// </summary>
        private StyleTemplateToColorCodeConverter GetRowStyleConverter(GridViewMode gridViewMode)
        {
            switch (gridViewMode)
            {
                default:
                    return _tableRowStyleConverter;
                case GridViewMode.RecordPerPage:
                    return _recordRowStyleConverter;
            }
        }
        private StyleTemplateToColorCodeConverter GetCellStyleConverter(GridViewMode gridViewMode)
        {
            switch (gridViewMode)
            {
                default:
                    return _tableCellStyleConverter;
                case GridViewMode.RecordPerPage:
                    return _recordCellStyleConverter;
            }
        }

        public ColorCode ThemeColorCodeForButton()
        {
            return _buttonColorCode;
        }

        private readonly List<int> _scannableColumns;
        /// <summary>
        /// Scanning needs at least one scannable column and a grid that allows row selection.
        /// </summary>
        public virtual bool SupportsScanning()
        {
            return _scannableColumns.Any() && SupportsRowSelection();
        }

        public GridRowHeight RowHeightSize()
        {
            switch (_item.GridItemTemplate.RowHeight)
            {
                case TemplateRowHeight.Small: return GridRowHeight.Small;
                case TemplateRowHeight.Medium: return GridRowHeight.Medium;
                case TemplateRowHeight.Large: return GridRowHeight.Large;
                default: return GridRowHeight.Medium;
            }
        }

        public void HandleScannedValue(string value, Action onMatch, Action onNoMatch)
        {
            // Because the work runs inside Mutate, the value-changed callback fires at the end
            // even when scanning is unsupported or nothing matches. On a match it is also raised
            // inside, after onMatch.
            Mutate(() =>
            {
                if (!SupportsScanning()) return;
                // A single-select grid takes only the first matching row in visible-row order. A
                // multi-select grid takes every match.
                var rowsToSelect = FindAllMatchingRows(value).Take(_item.MultiSelect ? int.MaxValue : 1).ToList();

                if (!rowsToSelect.Any()) onNoMatch();

                foreach (var row in rowsToSelect)
                    SetSelected(row.Identifier, true, false);

                if (rowsToSelect.Any())
                {
                    onMatch();
                    _valueChangedAction();
                }
            });
        }

        /// <summary>
        /// Lazy search over the item's visible rows, so rows hidden by the current filter can still
        /// match. Within a row, a cell is checked only if its position is in the scannable column
        /// list. A row matches when any of those cells has display text equal to the scanned value,
        /// ignoring case: a scan of "abc" matches a cell showing "ABC".
        /// </summary>
        private IEnumerable<GridRow> FindAllMatchingRows(string scannedValue)
        {
            foreach (GridRow row in _item.Rows.VisibleRows)
                if (row
                         .Cells
                         .Where((c, i) => _scannableColumns.Contains(i))
                         .Where(c =>
                            _item.Rows[row.Identifier][c.Column.Identity].DisplayText.Equals(scannedValue, StringComparison.OrdinalIgnoreCase))
                         .Any())
                    yield return row;
        }
    }
}
