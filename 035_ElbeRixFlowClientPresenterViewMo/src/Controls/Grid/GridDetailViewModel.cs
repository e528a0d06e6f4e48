/*
 * Detail view of one grid row. The constructor wires the save and delete commands to the
 * presenter, enrols, and starts OnInitialize. Initialize then builds one cell view model per cell
 * selector through GridDetailViewModelMapper. It sets each cell's PropertyChangedAction to raise a
 * GridCellModel change on this view and call the optional extra callback, so changes inside a cell
 * surface at the row level. Close raises OnCloseView for whoever shows the view.
 */
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridDetailViewModel : ViewModel, IGridDetailView
    {
        private readonly Cmd _saveRowCommand;
        private readonly Cmd<IDialogViewer> _deleteRowCommand;
        /// <summary>
        /// Keeps the unenroller that presenter.Enrol returns.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        public List<GridDetailCellViewModel> ColumnViewModels { get; private set; }
        public ICommand SaveRowCommand => _saveRowCommand;

        public ICommand DeleteRowCommand => _deleteRowCommand;

        public event EventHandler OnCloseView;

        public GridRowId RowId { get; }
        public bool IsNew { get; private set; }
        public string Title { get; private set; }

        public Action ExtraInvokeOnChildCellModelUpdate { get; set; }

        public GridDetailViewModel(GridRowId rowId, IGridDetailPresenter presenter)
        {
            RowId = rowId;
            // Save starts enabled. Delete starts disabled until Initialize applies isDeletable.
            _saveRowCommand = new Cmd(() => presenter.OnAccept.Start(), true);
            // The dialog viewer given as the command parameter is handed on to the presenter's
            // OnDelete.
            _deleteRowCommand = new Cmd<IDialogViewer>(d => presenter.OnDelete.Start(d), false);
            _presenterUnenroller.Put(presenter.Enrol(this));
            presenter.OnInitialize.Start();
        }

        public void Initialize(IEnumerable<IGridCellSelector> cellSelectors, bool isNew, string titleText, bool hasPrevious, bool hasNext,
            bool isDeletable, bool isBusy, ColorCode buttonColorCode)
        {
            var mapper = new GridDetailViewModelMapper();
            Title = titleText;
            IsNew = isNew;
            // ToList builds the cells at once, so each PropertyChangedAction is assigned here
            // exactly once. hasPrevious, hasNext, isBusy and buttonColorCode are not used.
            ColumnViewModels = cellSelectors.Select(cs =>
            {
                var detailedViewModel = cs.Select(mapper);
                detailedViewModel.PropertyChangedAction = () =>
                {
                    RaisePropertyChanged("GridCellModel");
                    // The property is read when a cell fires, not when Initialize runs, so a
                    // callback set after Initialize is still called.
                    ExtraInvokeOnChildCellModelUpdate?.Invoke();
                };
                return detailedViewModel;
            }).ToList();
            _deleteRowCommand.Enabled = isDeletable;
        }

        public void Close()
        {
            OnCloseView?.Invoke(this, EventArgs.Empty);
        }

        public void Update(GridDetailMovement movement, IEnumerable<IGridCellSelector> cellSelectors, bool isNew, string titleText,
            bool hasPrevious, bool hasNext, bool isDeletable, bool isBusy)
        {
        }

        public void UpdateBusyness(bool busy)
        {
            // Busy state is shown through the base ViewModel's load mask, not through a property
            // of this class.
            SetLoadMaskBusyness(busy);
        }
    }
}
