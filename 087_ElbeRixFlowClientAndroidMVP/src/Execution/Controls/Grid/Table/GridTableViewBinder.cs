/*
 * Connects a GridTableView to its table presenter. The base binder receives the presenter,
 * ResourceId names the table layout to inflate, and Bind injects the presenter into the view,
 * which starts the presenter's initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table
{
    internal class GridTableViewBinder : ControlBinder<GridTableView>
    {
        private readonly IGridTablePresenter _presenter;

        public GridTableViewBinder(IGridTablePresenter presenter) 
            : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.Item_Control_Grid_TableView;

        protected override void Bind(GridTableView view)
            => view.Inject(_presenter);
    }
}
