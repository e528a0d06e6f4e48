/*
 * Presents the header cell that changes the selection of rows in bulk. Initialize tells the view
 * whether the grid is in multi-selection mode and gives it the current selection status. The bool
 * sent by the view reaches the caller's action unchanged through OnSelectionChanged.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized;

public class GridIndividualHeaderSelectionCellPresenter : ControlPresenter<IGridIndividualHeaderSelectionCellView>, IGridIndividualHeaderSelectionCellPresenter {
    readonly Action<bool> _changeSelectednessAction;
    readonly GridSelectionMode _selectionMode;
    readonly SelectednessStatus _selectedStatus;

    public GridIndividualHeaderSelectionCellPresenter(Action<bool> changeSelectednessAction,
                                                      SelectednessStatus selectedStatus,
                                                      GridSelectionMode selectionMode) {
        _changeSelectednessAction = changeSelectednessAction;
        _selectedStatus = selectedStatus;
        _selectionMode = selectionMode;

        OnSelectionChanged = new ActionStartableCommand<bool>(SelectionChanged);
    }

    public IStartableCommand<bool> OnSelectionChanged { get; }

    public override void Initialize(IGridIndividualHeaderSelectionCellView view) {
        // Only GridSelectionMode.Multi yields true; every other mode is passed as false.
        view.Initialize(_selectionMode == GridSelectionMode.Multi, _selectedStatus);
    }

    void SelectionChanged(bool selectAll) {
        _changeSelectednessAction(selectAll);
    }
}
