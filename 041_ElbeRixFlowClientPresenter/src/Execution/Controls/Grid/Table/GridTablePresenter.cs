/*
 * Presents a grid table control. It builds column and row wrappers over the table querist for the
 * view and turns view commands into mutator calls followed by view refreshes. Reads go through the
 * querist and writes through the mutator. After a write, the view is updated via View.Post with
 * rows, selection status or delete-button state recomputed from the querist. Opening, adding and
 * editing rows create a detail presenter through the injected factory. Sorting, filtering and
 * adding run inside the shared load mask, whose state drives the view's busy indicator.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.GridDetailEditorKind;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridTablePresenter : ControlPresenter<IGridTableView>, IGridTablePresenter
    {
        private readonly IGridStrings _strings;
        private readonly ControlPresenterModes _controlPresenterModes;
        private readonly Action<GridInstanceId, GridRowId, IGridDetailPresenter> _openRowAction;
        private readonly Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> _createDetailPresenter;
        private readonly IObservableLoadMask _gridLoadMask;
        private readonly IGridLayoutFactory _layoutFactory;
        private readonly IGridTableQuerist _querist;
        private readonly IGridTableMutator _mutator;
        private readonly Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> _showAllAction;
        private readonly Action _onGridEmptiedAction;
        private readonly IControlCompletedListener _controlCompletedListener;
        private readonly Action<IControlPresenter, string, Action> _handleScanned;
        private readonly ICameraScannerService _cameraScannerService;

        private const int NumberOfRowsToMeasureInLayout = 20;
        public const int ShowMoreRowsCount = 15;

        public GridTablePresenter(
            ControlPresenterModes controlPresenterModes,
            IGridTableQuerist querist,
            IGridTableMutator mutator,
            IGridStrings strings,
            Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> showAllAction,
            Action<GridInstanceId, GridRowId, IGridDetailPresenter> openRowAction,
            Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
            ISubscribable<IMaybe<GridRowId>> updateSelectnessSubscribable,
            IObservableLoadMask gridLoadMask,
            Action onGridEmptiedAction,
            IControlCompletedListener controlCompletedListener,
            Action<IControlPresenter, string, Action> handleScanned,
            ICameraScannerService cameraScannerService,
            IMaybe<ISubscribable> valueChangedSubscribable)
        {
            _controlPresenterModes = controlPresenterModes;
            _openRowAction = openRowAction;
            _createDetailPresenter = createDetailPresenter;
            _gridLoadMask = gridLoadMask;
            // The layout factory gets its own layout source over the same querist, built with the
            // 20-row measurement constant.
            _layoutFactory = new GridLayoutFactory(new GridLayoutSource(querist, NumberOfRowsToMeasureInLayout));
            _strings = strings;

            _querist = querist;
            _mutator = mutator;
            _showAllAction = showAllAction;
            _onGridEmptiedAction = onGridEmptiedAction;
            _controlCompletedListener = controlCompletedListener;
            _handleScanned = handleScanned;
            _cameraScannerService = cameraScannerService;

            OnStarted = new UICommand(Start);
            OnSelectRow = new ActionStartableCommand<GridRowId>(SelectRow);
            OnDeselectRow = new ActionStartableCommand<GridRowId>(DeselectRow);
            OnOpenRow = new UICommand<GridRowId>(OpenRow);
            OnShowAll = new ActionStartableCommand(ShowAll);
            // These three commands are wrapped with the grid load mask. Its changes reach
            // UpdateViewBusyness through the subscription below.
            OnChangeSorting = new UICommand<int>(ChangeSorting).InLoadMask(_gridLoadMask);
            OnChangeFilter = new UICommand<string>(ChangeFilter).InLoadMask(_gridLoadMask);
            OnAddRow = new UICommand(AddRow).InLoadMask(_gridLoadMask);
            OnDeleteSelectedRows = new ActionStartableCommand<IDialogViewer>(DeleteSelectedRows);
            OnSelectAllRows = new ActionStartableCommand(SelectAllRows);
            OnDeselectAllRows = new ActionStartableCommand(DeselectAllRows);
            OnRequestCameraScanner = new UICommand(RequestCameraScanner);
            OnScannedValue = new ActionStartableCommand<string, Action>(ReceiveScannedValue);
            OnEditRow = new UICommand<GridRowId>(EditRow);
            OnRefreshRows = new ActionStartableCommand(RefreshRows);

            // Load-mask changes update the busy indicator. External selection changes update row
            // selectedness and, in multi-select mode, the header status.
            _gridLoadMask.Subscribe(UpdateViewBusyness);
            updateSelectnessSubscribable.Subscribe(UpdateRowSelectness);

            // The value-change subscription is optional; without it, the view never receives
            // ValueChanged from this presenter.
            valueChangedSubscribable.IfSome(sub => sub.Subscribe(GridValueChanged));
        }

        public IStartableCommand<GridRowId> OnSelectRow { get; }
        public IStartableCommand<GridRowId> OnDeselectRow { get; }
        public IUICommand<GridRowId> OnOpenRow { get; }
        public IUICommand OnStarted { get; }
        public IStartableCommand OnAddRow { get; }
        public IStartableCommand OnShowAll { get; }
        public IStartableCommand<int> OnChangeSorting { get; }
        public IStartableCommand<string> OnChangeFilter { get; }
        public IStartableCommand<IDialogViewer> OnDeleteSelectedRows { get; }
        public IStartableCommand OnSelectAllRows { get; }
        public IStartableCommand OnDeselectAllRows { get; }
        public IUICommand OnRequestCameraScanner { get; }
        public IStartableCommand<string, Action> OnScannedValue { get; }
        public IUICommand<GridRowId> OnEditRow { get; }
        public IStartableCommand OnRefreshRows { get; }

        public override void Initialize(IGridTableView view)
        {
            var columns = CreateColumns().ToList();
            var rows = CreateRows().ToList();
            // The delete-control flag is true when deleting or adding is allowed, unless the grid
            // is single-select outside inline-only grid mode. The show-more text gets the number
            // of rows beyond the first 15; for example, 40 rows give 25.
            view.Initialize(
                columns,
                rows,
                _querist.Sorting(),
                _layoutFactory,
                _querist.RowSelectionMode(),
                _querist.IsReadOnly(),
                _querist.AllowAdd(),
                (_querist.AllowDelete() || _querist.AllowAdd()) &&
                (_querist.RowSelectionMode() != GridSelectionMode.Single || _controlPresenterModes.HasFlag(ControlPresenterModes.InlineOnlyGridMode)),
                _strings.AddText,
                _strings.DeleteText,
                _strings.Search,
                _strings.GridRowsPerPageText,
                ShowMoreButton(rows),
                _strings.GetShowMoreText(rows.Count - ShowMoreRowsCount),
                _querist.Title(),
                _querist.SearchFilter(),
                _gridLoadMask.IsShowing,
                EnableDeleteButton(),
                SelectionStatus(),
                _querist.InstanceId(),
                _querist.RowHeightSize(),
                _querist.SupportsScanning() && _cameraScannerService.IsCameraScannerAvailable(),
                _querist.ControlId());
        }

        /// <summary>
        /// Runs from OnStarted. The add-enabled state is awaited from the querist and posted to the
        /// view afterwards, separately from the AllowAdd flag passed in Initialize.
        /// </summary>
        private async Task Start()
        {
            var enabled = await _querist.AllowAddEnabled();

            View.Post(v => v.UpdateAllowAddEnabledness(enabled));
        }

        /// <summary>
        /// Grids that are always full screen never show the button. Otherwise it appears only above
        /// 15 rows: 16 rows show it, 15 do not.
        /// </summary>
        private bool ShowMoreButton(ICollection<GridTableRow> rows)
        {
            if(_controlPresenterModes.HasFlag(ControlPresenterModes.GridAlwaysFullScreen))
            {
                return false;
            }

            return rows.Count > ShowMoreRowsCount;
        }

        public override bool WantsScanningFocus => _querist.SupportsScanning();

        /// <summary>
        /// Both scan paths end here and hand the value, with this presenter, to the injected scan
        /// handler.
        /// </summary>
        private void ReceiveScannedValue(string value, Action preOnMatchAction)
        {
            _handleScanned(this, value, preOnMatchAction);
        }

        /// <summary>
        /// Scans arriving through the base class get a no-op pre-match action.
        /// </summary>
        protected override void ReceiveScannedValue(string value)
        {
            ReceiveScannedValue(value, () => { });
        }

        /// <summary>
        /// An empty row id skips the per-row update but still refreshes the multi-select status
        /// when the grid is in Multi mode.
        /// </summary>
        private void UpdateRowSelectness(IMaybe<GridRowId> rowId)
        {
            View.Post(v =>
            {
                rowId.IfSome(v.UpdateSelectedness);
                if (_querist.RowSelectionMode() == GridSelectionMode.Multi)
                {
                    v.UpdateMultiselectStatus(SelectionStatus());
                }
            });
        }

        /// <summary>
        /// Returns None when nothing is selected and Checked when the selected count equals the
        /// unfiltered row count. Any other count gives Indeterminate; for example, 3 of 10
        /// selected.
        /// </summary>
        private SelectednessStatus SelectionStatus()
        {
            if (_querist.NumberOfSelectedRows() == 0)
            {
                return SelectednessStatus.None;
            }
            if (_querist.NumberOfRowsWithoutFilter() != _querist.NumberOfSelectedRows())
            {
                return SelectednessStatus.Indeterminate;
            }
            return SelectednessStatus.Checked;
        }

        private void UpdateViewBusyness(bool busy)
        {
            View.Post(v => v.UpdateBusyness(busy));
        }

        /// <summary>
        /// The HasSelectedRows guard matters because All over an empty selection is true. Delete is
        /// enabled only with at least one selection, every row of which is deletable.
        /// </summary>
        private bool EnableDeleteButton()
        {
            return _querist.HasSelectedRows() &&
                _querist.SelectedRows().All(_querist.IsDeletable);
        }

        private void ShowAll()
        {
            _showAllAction(_querist.InstanceId(), this, _querist);
        }

        private async Task OpenRow(GridRowId rowId)
        {
            // The detail presenter is awaited before the open-row action runs, and ExistingRow
            // marks it as editing a current row.
            _openRowAction(_querist.InstanceId(), rowId, await _createDetailPresenter(rowId, ExistingRow));
        }

        /// <summary>
        /// The new id is added through the mutator first. Then a NewRow detail presenter is created
        /// for that id and handed to the open-row action.
        /// </summary>
        private async Task AddRow()
        {
            var newId = _querist.NewRowId();

            await _mutator.AddRow(newId);

            _openRowAction(_querist.InstanceId(), newId, await _createDetailPresenter(newId, NewRow));
        }

        /// <summary>
        /// Selecting an already selected row skips the mutator. It still completes the control when
        /// AcceptOnSelect is set.
        /// </summary>
        private void SelectRow(GridRowId rowId)
        {
            if (!_querist.IsRowSelected(rowId))
            {
                SelectionChange(rowId, true);
            }
            
            if (_querist.AcceptOnSelect())
            {
                _controlCompletedListener.ControlCompleted(this);
            }
        }

        private void DeselectRow(GridRowId rowId)
        {
            if (_querist.IsRowSelected(rowId))
            {
                SelectionChange(rowId, false);
            }
        }

        /// <summary>
        /// Every selection change refreshes the delete button, because its state depends on which
        /// rows are selected and whether each one is deletable.
        /// </summary>
        private void SelectionChange(GridRowId rowId, bool selected)
        {
            _mutator.SetSelected(rowId, selected);

            View.Post(v => v.UpdateDeleteEnabledness(EnableDeleteButton()));
        }

        private async Task EditRow(GridRowId rowId)
        {
            var detailPresenter = await _createDetailPresenter(rowId, ExistingRow);

            View.Post(view => view.EditRow(detailPresenter));
        }

        public Task<IGridDetailPresenter> CreateDetailPresenter(GridRowId rowId)
        {
            return _createDetailPresenter(rowId, ExistingRow);
        }

        private async Task ChangeSorting(int column)
        {
            // GridSorting.Cycle derives the next sort state for the clicked column from the
            // current one. ShouldAllowUnsorted decides whether an unsorted state is part of the
            // cycle.
            var sort = GridSorting.Cycle(column, _querist.Sorting(), _querist.ShouldAllowUnsorted());

            await _mutator.ChangeSorting(sort);

            View.Post(SendUpdateRows);
        }

        private async Task ChangeFilter(string filter)
        {
            // An unchanged filter returns early, so no mutator call and no row refresh happen.
            if(_querist.SearchFilter().Equals(filter))
            {
                return;
            }

            await _mutator.ChangeFilter(filter);

            View.Post(SendUpdateRows);
        }

        private void DeleteSelectedRows(IDialogViewer dialogViewer)
        {
            // With more than one selected row, the plural title is used and the message embeds the
            // count; for example, 3 rows put "3" between the two text parts. Confirming runs
            // DeleteSelectedRowsAction, and cancelling does nothing.
            dialogViewer.ShowQuestionDialog(
                _querist.NumberOfSelectedRows() > 1 ? _strings.DeleteRows : _strings.DeleteRow,
                _querist.NumberOfSelectedRows() > 1 ? 
                    $"{_strings.PreConfirmDeleteRows} {_querist.NumberOfSelectedRows()} {_strings.EndConfirmDeleteRows}" : 
                    _strings.ConfirmDeleteRow,
                true, 
                _strings.Delete, 
                _strings.Cancel, 
                DeleteSelectedRowsAction,
                () => { },
                true);
        }

        private void DeleteSelectedRowsAction()
        {
            // Deletion happens at once, while the view refresh is posted. The emptied check runs
            // right after deletion, on the querist's remaining row ids.
            _mutator.DeleteSelectedRows();
            View.Post(v =>
            {
                SendUpdateRows(v);
                v.UpdateDeleteEnabledness(_querist.HasSelectedRows());
                if(_querist.RowSelectionMode() == GridSelectionMode.Multi)
                {
                    v.UpdateMultiselectStatus(SelectionStatus());
                }
            });
            if(!_querist.RowsIds().Any())
            {
                _onGridEmptiedAction();
            }
        }

        private IEnumerable<GridTableColumn> CreateColumns()
        {
            return Enumerable
                .Range(0, _querist.NumberOfColumns())
                .Select(i => new GridTableColumn(_querist, i));
        }

        /// <summary>
        /// Row wrappers keep only an id and the querist and read everything on demand, so a wrapper
        /// reflects the querist at the moment the view asks.
        /// </summary>
        private IEnumerable<GridTableRow> CreateRows()
        {
            return _querist.RowsIds().Select(id => new GridTableRow(id, _querist));
        }

        /// <summary>
        /// The mutator selects everything first, so the posted status and delete-button checks read
        /// the new selection.
        /// </summary>
        private void SelectAllRows()
        {
            _mutator.SelectAllRows();
            View.Post(view =>
            {
                view.SelectAll();
                view.UpdateMultiselectStatus(SelectionStatus());
                view.UpdateDeleteEnabledness(EnableDeleteButton());
            });
        }

        /// <summary>
        /// This mirrors SelectAllRows. After deselecting, SelectionStatus yields None and the
        /// delete button becomes disabled.
        /// </summary>
        private void DeselectAllRows()
        {
            _mutator.DeselectAllRows();
            View.Post(view =>
            {
                view.DeselectAll();
                view.UpdateMultiselectStatus(SelectionStatus());
                view.UpdateDeleteEnabledness(EnableDeleteButton());
            });
        }

        private async Task RequestCameraScanner()
        {
            // If TryScan yields no value, nothing happens. A read value goes through the no-op
            // pre-match scan path.
            var readValue = await _cameraScannerService.TryScan(CameraScanOverlay.Regular);

            readValue.IfSome(ReceiveScannedValue);
        }

        /// <summary>
        /// Rebuilds every row wrapper from the current querist ids and pushes them with the current
        /// sorting. Sorting, filtering, deleting and refreshing all reuse this path.
        /// </summary>
        private void SendUpdateRows(IGridTableView view)
        {
            var rows = CreateRows().ToList();
            // The show-more flag here follows the same rule as in Initialize.
            view.UpdateRows(rows, _querist.Sorting(), ShowMoreButton(rows), _strings.GetShowMoreText(rows.Count - ShowMoreRowsCount));
        }

        /// <summary>
        /// Only re-posts the current querist rows; no mutator call is made.
        /// </summary>
        private void RefreshRows()
        {
            View.Post(SendUpdateRows);
        }

        private void GridValueChanged()
        {
            View.Post(v => v.ValueChanged());
        }
    }
}
