/*
 * Connects a grid table presenter to its view. The binder names the table layout resource, and
 * binding hands the stored presenter to GridTableView.Inject, which starts initialization.
 */
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table
{
    class GridTableViewBinder : ControlBinder<GridTableView>
    {
        private readonly IGridTablePresenter _presenter;

        public GridTableViewBinder(IGridTablePresenter presenter) : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.control_content_grid_table;

        protected override void Bind(GridTableView view)
        {
            view.Inject(_presenter);
        }
    }
}
