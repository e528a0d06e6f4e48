/*
 * Binds the grid header layout resource to its view by injecting the header presenter into the
 * view; the same presenter is also passed to the base binder.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Header
{
    internal class GridHeaderViewBinder : ControlBinder<GridHeaderView>
    {
        public override int ResourceId => Resource.Layout.Item_Control_Grid_Header;

        private readonly IGridHeaderPresenter _presenter;

        public GridHeaderViewBinder(IGridHeaderPresenter presenter)
            : base(presenter)
        {
            _presenter = presenter;
        }

        protected override void Bind(GridHeaderView view) => view.Inject(_presenter);
    }
}
