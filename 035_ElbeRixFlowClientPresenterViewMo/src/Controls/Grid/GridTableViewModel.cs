/*
 * Turns a grid presenter's columns and rows into bindable header, row and cell view models, and
 * sends user actions (edit, add, delete, refresh, filter, sort, select) back to the presenter as
 * its events. The constructor enrols with the presenter and starts its initialization. Initialize
 * then stores the settings, computes a column layout for the available width, builds header and
 * rows, and runs OnStarted. Later update methods change one piece of state and raise a property
 * change, sometimes named after the method itself, as a signal to the view. Detail view models for
 * editable rows are created one page at a time and cached by row id.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using ICommand = System.Windows.Input.ICommand;
    using Execution.Controls.Grid;
    using Execution.Controls.Grid.Detail;
    using Execution.Controls.Grid.Table;
    using Execution.Controls;
    using Framework.Util;
    using Misc;
    using Shared;
    using Shared.Typography;

    public class GridTableViewModel : ControlViewModel, IGridTableView
    {
        private readonly IGridTablePresenter _presenter;
        private readonly ITextMeasurerProvider _textMeasurerProvider;
        private readonly GridCalculatedSizeState _gridSizer;
        private readonly IColumnSizeLookup _columnSizeLookup;
        /// <summary>
        /// Filled only by CreateDetailViewModel, for editable rows, and read by GetDetailViewModel.
        /// Nothing here removes entries, so a row keeps its detail view model when UpdateRows
        /// rebuilds the rows.
        /// </summary>
        private readonly ConcurrentDictionary<GridRowId, GridDetailViewModel> _detailViewModels = new ConcurrentDictionary<GridRowId, GridDetailViewModel>();
        /// <summary>
        /// Width source used only when the grid sizer holds no stored size.
        /// </summary>
        private readonly Func<int> _getWidth;
        /// <summary>
        /// Column widths for the last computed width. Header cells read it lazily through a
        /// delegate, so it must be set before any header cell is asked for its width.
        /// </summary>
        private GridTableLayout _layout;
        public IReadOnlyList<GridRowViewModel> Rows { get; private set; }
        public GridHeaderRowViewModel Header { get; private set; }
        public GridSelectionMode SelectionMode { get; private set; }
        public string Title { get; private set; }
        public GridInstanceId InstanceId { get; private set; }
        public SelectednessStatus SelectedStatus { get; private set; }
        public bool AllowAdd { get; private set; }
        public bool AllowDelete { get; private set; }
        public string AddText { get; private set; }
        public string DeleteText { get; private set; }
        public string SearchText { get; private set; }
        public string RowsPerPageText { get; private set; }
        /// <summary>
        /// Starts empty. Only the public EditRow fills it; the row edit command instead goes to the
        /// presenter.
        /// </summary>
        public IMaybe<GridDetailViewModel> DetailViewModel { get; private set; } = Actually.No<GridDetailViewModel>();

        public GridRowHeight RowHeight { get; private set; }
        public bool DeleteEnabled { get; private set; }
        public bool BusyState { get; private set; }
        /// <summary>
        /// Settable so the view can bind the search box. The filter command reads it when executed.
        /// </summary>
        public string SearchFilter { get; set; }
        public bool ShowMore { get; private set; }
        public Guid ItemControlId { get; private set; }

        public bool IsReadOnly { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        { return visitor.Visit(this); }

        /// <summary>
        /// All commands are created before Enrol and OnInitialize.Start, so they already exist by
        /// the time the presenter starts initializing. DeleteEnabled is still false at this point,
        /// so the delete command starts disabled.
        /// </summary>
        public GridTableViewModel(IGridTablePresenter presenter, Func<int> getWidth, Action<IControlPresenter> presenterGotFocus, ITextMeasurerProvider textMeasurerProvider, GridCalculatedSizeState gridSizer, IColumnSizeLookup columnSizeLookup) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _textMeasurerProvider = textMeasurerProvider;
            _gridSizer = gridSizer;
            _columnSizeLookup = columnSizeLookup;
            _getWidth = getWidth;
            _editRowCommand = new Cmd<GridRowId>(EditRow);
            _refreshCommand = new Cmd(Refresh);
            _toggleSelectAllCommand = new Cmd(ToggleSelectAll);
            // Enabledness starts from DeleteEnabled at construction; Initialize and
            // UpdateDeleteEnabledness keep it in step.
            _deleteRowsCommand = new Cmd<IDialogViewer>(DeleteRows, DeleteEnabled);
            // The lambda reads SearchFilter when the command runs, so it sends the text the view
            // last set, not the value at construction.
            _filterCommand = new Cmd(() => _presenter.OnChangeFilter.Run(SearchFilter));
            _addRowCommand = new Cmd(AddRow);

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public int PageCount { get; private set; }
        /// <summary>
        /// Width of the last layout. Together with a non-null _layout, it lets CalculateLayoutSize
        /// skip repeated work.
        /// </summary>
        private int _latestCalculated;
        public ICommand EditRowCommand => _editRowCommand;
        private readonly Cmd<GridRowId> _editRowCommand;
        public ICommand RefreshCommand => _refreshCommand;
        private readonly Cmd _refreshCommand;
        public ICommand ToggleSelectAllCommand => _toggleSelectAllCommand;
        private readonly Cmd _toggleSelectAllCommand;
        public ICommand DeleteRowsCommand => _deleteRowsCommand;
        private readonly Cmd<IDialogViewer> _deleteRowsCommand;
        public ICommand AddRowCommand => _addRowCommand;
        private readonly Cmd _addRowCommand;
        public ICommand FilterCommand => _filterCommand;
        private readonly Cmd _filterCommand;
        private IGridLayoutFactory _layoutFactory;
        private IReadOnlyList<GridTableColumn> _columns;

        /// <summary>
        /// This is async void, so callers cannot await it and do not receive its exceptions. The
        /// settings are stored first because CalculateLayoutSize reads SelectionMode, AllowDelete,
        /// RowHeight, _columns and _layoutFactory. The layout is computed before header and rows
        /// are built, and OnStarted runs last.
        /// </summary>
        public async void Initialize(IReadOnlyList<GridTableColumn> columns, IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting, IGridLayoutFactory layoutFactory, GridSelectionMode gridSelectionMode, bool isReadOnly, bool allowAdd, bool allowDelete, string addText, string deleteText, string searchText, string rowsPerPageText, bool showMore, string showMoreText, string title, string searchFilter, bool isBusy, bool deleteEnabled, SelectednessStatus selectedStatus, GridInstanceId gridInstanceId, GridRowHeight rowHeight, bool supportsCameraScanning, Guid controlId)
        {
            ShowMore = showMore;
            SelectionMode = gridSelectionMode;
            Title = title;
            InstanceId = gridInstanceId;
            SelectedStatus = selectedStatus;
            AllowAdd = allowAdd;
            AllowDelete = allowDelete;
            AddText = addText;
            DeleteText = deleteText;
            SearchText = searchText;
            RowsPerPageText = rowsPerPageText;
            RowHeight = rowHeight;
            DeleteEnabled = deleteEnabled;
            _deleteRowsCommand.Enabled = deleteEnabled;
            BusyState = isBusy;
            SearchFilter = searchFilter;
            ItemControlId = controlId;
            IsReadOnly = isReadOnly;

            _layoutFactory = layoutFactory;
            _columns = columns;
            // A size already stored in the grid sizer takes precedence over the live width from
            // _getWidth.
            if (_gridSizer.Get().TryGetValue(out var size))
                await CalculateLayoutSize(size);
            else await CalculateLayoutSize(_getWidth());

            CreateHeaderAndRows(rows, sorting);
            await _presenter.OnStarted.Run();
        }

        public async Task SetupDetailViewModels(int rowsPerPage, int currentPage)
        {
            // Pages are zero-based. With rowsPerPage 10 and currentPage 2, rows 20 to 29 get
            // detail view models; a page past the end yields no rows.
            await Rows.Skip(currentPage * rowsPerPage).Take(rowsPerPage).ForEachAsyncValueTask(r => CreateDetailViewModel(r.RowId, r.IsReadOnly));
        }

        public async ValueTask CalculateLayoutSize(int size)
        {
            // Same width and an existing layout means nothing to redo. A null _layout forces a
            // calculation even when the width matches.
            if (_latestCalculated == size && _layout != null)
                return;
            _latestCalculated = size;
            // The selection column's width (36 plus side padding on both sides) is removed when a
            // selection header exists, then one per column. For example, width 800, padding 8 and
            // 5 columns give 800 − 52 − 5 = 743.
            var availableSize = size - (SelectionHeader() ? 36 + GridSpacingHelper.SidePadding(RowHeight) * 2 : 0) - _columns.Count;
            _layout = await _layoutFactory.CreateLayout(_textMeasurerProvider.GetTextMeasurer(TextMeasurerContext.GridHeader, RowHeight), _textMeasurerProvider.GetTextMeasurer(TextMeasurerContext.GridBody, RowHeight),
                availableSize, _columnSizeLookup);
        }

        /// <summary>
        /// True for any selection mode other than None, or when deletion is allowed. It matches the
        /// cases where CreateSelectionCell adds a leading cell.
        /// </summary>
        private bool SelectionHeader() => SelectionMode != GridSelectionMode.None || AllowDelete;

        /// <summary>
        /// These carry no state. Raising a change named after the method is the view's cue to act.
        /// </summary>
        public void DeselectAll() => RaisePropertyChanged(nameof(DeselectAll));
        public void SelectAll() => RaisePropertyChanged(nameof(SelectAll));

        public void UpdateBusyness(bool busy)
        {
            BusyState = busy;
            RaisePropertyChanged(nameof(BusyState));
        }

        public void UpdateDeleteEnabledness(bool enabled)
        {
            DeleteEnabled = enabled;
            _deleteRowsCommand.Enabled = enabled;
            RaisePropertyChanged(nameof(DeleteEnabled));
        }

        public void UpdateMultiselectStatus(SelectednessStatus selectedStatus)
        {
            SelectedStatus = selectedStatus;
            RaisePropertyChanged(nameof(SelectedStatus));
        }

        /// <summary>
        /// showMoreText is accepted but not stored; ShowMore is refreshed from showMore.
        /// </summary>
        public void UpdateRows(IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting, bool showMore, string showMoreText)
        {
            ShowMore = showMore;
            RaisePropertyChanged(nameof(ShowMore));
            CreateHeaderAndRows(rows, sorting);
            // The change is raised after Header and Rows are replaced, so the view reads the new
            // lists. The header is rebuilt too, so sort indicators follow the new sorting.
            RaisePropertyChanged(nameof(UpdateRows));
        }

        private void CreateHeaderAndRows(IEnumerable<GridTableRow> rows, IMaybe<GridSorting> sorting)
        {
            Header = CreateHeader(_columns, sorting, column => _presenter.OnChangeSorting.Start(column));
            // ToList runs CreateRow once per row now, instead of each time Rows is enumerated.
            Rows = rows.Select(CreateRow).ToList();
        }

        public void EditRow(IGridDetailPresenter presenter)
        {
            // The detail gets a fresh random row id, not the id of an existing row, and is kept
            // apart from the _detailViewModels cache.
            DetailViewModel = new GridDetailViewModel(new GridRowId(Guid.NewGuid()), presenter).ToSome();

            RaisePropertyChanged(nameof(DetailViewModel));
        }

        public void UpdateAllowAddEnabledness(bool enabled)
        {
            AllowAdd = enabled;
            RaisePropertyChanged(nameof(AllowAdd));
        }

        public void ValueChanged()
        {
            RaisePropertyChanged(nameof(ValueChanged));
        }

        public void UpdateSelectedness(GridRowId rowId)
        {
            // The row id is not used; the view only learns that some row's selection changed.
            RaisePropertyChanged(nameof(UpdateSelectedness));
        }

        private void Refresh()
        {
            _presenter.OnRefreshRows.Start();
        }

        private void EditRow(GridRowId rowId)
        {
            _presenter.OnEditRow.Run(rowId);
        }

        private void DeleteRows(IDialogViewer dialogViewer)
        {
            _presenter.OnDeleteSelectedRows.Start(dialogViewer);
        }

        private void AddRow()
        {
            _presenter.OnAddRow.Start();
        }

        private void ToggleSelectAll()
        {
            // Selects all when nothing is selected or any row is unselected. With 3 rows and 2
            // selected, this selects all; only when every row is selected does it deselect.
            if (SelectedStatus == SelectednessStatus.NoneSelected || Rows.Any(x => !x.IsSelected))
                _presenter.OnSelectAllRows.Start();
            else
                _presenter.OnDeselectAllRows.Start();
        }

        private void RowSelectionAction(GridRowId rowId, bool selected)
        {
            if (selected)
                _presenter.OnSelectRow.Start(rowId);
            else
                _presenter.OnDeselectRow.Start(rowId);
        }

        private GridRowViewModel CreateRow(GridTableRow row)
        {
            var selectionCells = CreateSelectionCell(row);
            var cells = new List<GridCellViewModel>();
            for (var colIndex = 0; colIndex < row.NumberOfColumns(); colIndex++)
            {
                // A copy per iteration gives each cell its own column index.
                var index = colIndex;
                cells.Add(new GridCellViewModel(row, index));
            }

            // A row is read-only when the whole grid is read-only or the row itself is not
            // editable. The selection cell, if any, comes before the data cells.
            return new GridRowViewModel(selectionCells.Concat(cells).ToList(), row.RowId, row.IsSelected, RowSelectionAction, row.IsDeletable(), SelectionMode != GridSelectionMode.None, IsReadOnly || !row.IsEditable());
        }

        private GridHeaderCellViewModel CreateHeaderCell(GridTableColumn column, int index, IMaybe<GridSorting> sorting, Action clickAction)
        {
            // Only the sorted column shows a sort mark. The descending flag is taken for every
            // column but matters only together with sortingRelevant.
            var sortingRelevant = sorting.SelectOrFalse(s => s.ColumnIndex == index);
            var sortDescending = sorting.SelectOrFalse(s => s.Descending);
            // The width is a delegate over _layout, so a later relayout is picked up without
            // rebuilding the header.
            return new GridHeaderCellViewModel(column.Title(), () => _layout.ColumnWidths[index], sortingRelevant, sortDescending, clickAction, isEditable: true, column.ColumnType(), column.TextAlignment(), column.TextMode());
        }

        private GridHeaderRowViewModel CreateHeader(IEnumerable<GridTableColumn> columns, IMaybe<GridSorting> sorting, Action<int> clickAction)
        {
            var selectionHeader = CreateSelectionHeader();
            // Each header's click passes its zero-based column index, which CreateHeaderAndRows
            // forwards to OnChangeSorting.
            var columnHeaders = columns.Select((col, i) => CreateHeaderCell(col, i, sorting, () => clickAction(i)));

            return new GridHeaderRowViewModel(selectionHeader.Concat(columnHeaders).ToList());
        }

        private IEnumerable<GridHeaderCellViewModel> CreateSelectionHeader()
        {
            // && binds tighter than ||. Single-select, or no selection with delete allowed, gives
            // an Action column; multi-select gives a Selection column with select-all.
            if (SelectionMode == GridSelectionMode.SingleSelect || SelectionMode == GridSelectionMode.None && AllowDelete)
                yield return new GridHeaderCellViewModel("Selection", () => 36 + GridSpacingHelper.SidePadding(RowHeight) * 2, false, false, () => { }, false, GridColumnType.Action);
            else if (SelectionMode == GridSelectionMode.MultiSelect)
                yield return new GridHeaderCellViewModel("Selection", () => 36 + GridSpacingHelper.SidePadding(RowHeight) * 2, false, false, () => { }, false, GridColumnType.Selection);
        }

        private IEnumerable<GridCellViewModel> CreateSelectionCell(GridTableRow row)
        {
            if (SelectionMode != GridSelectionMode.None || SelectionMode == GridSelectionMode.None && AllowDelete)
                yield return new GridCellViewModel(row, -1);
        }
        
        /// <summary>
        /// One shared empty result returned by GetDetailViewModel for uncached rows.
        /// </summary>
        private static readonly IMaybe<GridDetailViewModel> None = new None<GridDetailViewModel>();

        public IMaybe<GridDetailViewModel> GetDetailViewModel(GridRowId rowId)
        {
            if (!_detailViewModels.TryGetValue(rowId, out var detailViewModel))
                return None;

            return detailViewModel.ToSome();
        }

        private async ValueTask CreateDetailViewModel(GridRowId rowId, bool isReadOnly)
        {
            if (isReadOnly)
                return;
            // Already cached rows are skipped, so repeated page setup does not create presenters
            // again.
            if (_detailViewModels.TryGetValue(rowId, out var _))
                return;

            var presenter = await _presenter.CreateDetailPresenter(rowId);

            var detailViewModel = new GridDetailViewModel(rowId, presenter) {ExtraInvokeOnChildCellModelUpdate = ExtraInvokeOnChildCellModelUpdate};
            // If two calls for the same row overlap the await, both create presenters and TryAdd
            // keeps only the first.
            _detailViewModels.TryAdd(rowId, detailViewModel);
        }

        public object CellViewModelUpdate => this;

        /// <summary>
        /// Wired into each cached detail view model. It raises CellViewModelUpdate, whose value is
        /// this grid, so the view can refresh after a detail cell changes.
        /// </summary>
        private void ExtraInvokeOnChildCellModelUpdate()
        {
            RaisePropertyChanged(nameof(CellViewModelUpdate));
        }
    }
}
