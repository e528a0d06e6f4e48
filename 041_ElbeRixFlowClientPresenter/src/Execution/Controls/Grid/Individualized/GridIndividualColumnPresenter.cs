/*
 * Presents a grid column header. Initialize passes the column's title and sort mode to the view,
 * and OnSortColumn runs the sort action supplied by the caller, so this class holds no sorting
 * logic of its own.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized;

public class GridIndividualColumnPresenter
    : ControlPresenter<IGridIndividualColumnView>, IGridIndividualColumnPresenter {
    readonly GridTableColumn _gridTableColumn;

    public GridIndividualColumnPresenter(GridTableColumn gridTableColumn,
                                         System.Action sortAction) {
        _gridTableColumn = gridTableColumn;
        OnSortColumn = new ActionStartableCommand(sortAction);
    }

    public IStartableCommand OnSortColumn { get; }

    public override void Initialize(IGridIndividualColumnView view) {
        view.Initialize(_gridTableColumn.Title(), _gridTableColumn.SortMode());
    }
}
