/*
 * Binds the grid header control to its presenter. The binder supplies the grid_header_layout
 * resource, and Bind passes the presenter stored at construction to the view through Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Header
{
    internal class GridHeaderViewBinder : ControlBinder<GridHeaderView>
    {
        private readonly IGridHeaderPresenter _presenter;

        public GridHeaderViewBinder(IGridHeaderPresenter presenter) : base(presenter) => this._presenter = presenter;

        public override int ResourceId => Resource.Layout.grid_header_layout;
        protected override void Bind(GridHeaderView view) => view.Inject(_presenter);
    }
}
