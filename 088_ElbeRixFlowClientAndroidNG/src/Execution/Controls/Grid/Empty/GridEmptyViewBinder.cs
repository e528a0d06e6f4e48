/*
 * Binds a GridEmptyView: the constructor passes the presenter to the ControlBinder base and keeps
 * it, ResourceId names control_grid_empty, and Bind injects it into the view.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Empty;

public class GridEmptyViewBinder : ControlBinder<GridEmptyView>
{
    private readonly IGridEmptyPresenter _presenter;

    public GridEmptyViewBinder(IGridEmptyPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_grid_empty;

    protected override void Bind(GridEmptyView view) => view.Inject(_presenter);
}
