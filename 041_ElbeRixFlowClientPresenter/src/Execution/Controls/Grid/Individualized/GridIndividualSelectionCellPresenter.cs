/*
 * Presents the selection cell of a single row. Initialize shows the row's current selected state
 * and the grid's selection mode, and a change from the view calls the shared toggle action with
 * this row.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized;

public class GridIndividualSelectionCellPresenter : ControlPresenter<IGridIndividualSelectionCellView>, IGridIndividualSelectionCellPresenter {
    private readonly GridTableRow _tableRow;
    private readonly System.Action<GridTableRow> _toggleSelection;
    private readonly GridSelectionMode _selectionMode;

    public GridIndividualSelectionCellPresenter(GridTableRow tableRow,
                                                Action<GridTableRow> toggleSelection,
                                                GridSelectionMode selectionMode) {
        _tableRow = tableRow;
        _toggleSelection = toggleSelection;
        _selectionMode = selectionMode;
        OnChangeSelectedState = new ActionStartableCommand<bool>(ChangeSelectedState);
    }

    public IStartableCommand<bool> OnChangeSelectedState { get; }

    public override void Initialize(IGridIndividualSelectionCellView view) {
        view.Initialize(_tableRow.IsSelected(), _selectionMode);
    }

    void ChangeSelectedState(bool selected) {
        // The selected argument is not used: the row is toggled whatever value the view sends, so
        // the outcome depends on the row's state at that moment.
        _toggleSelection(_tableRow);
    }
}
