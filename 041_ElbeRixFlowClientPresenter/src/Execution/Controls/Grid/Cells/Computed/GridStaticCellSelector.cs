/*
 * Routes a grid cell mapper to its static case: Select passes the held presenter to
 * mapper.StaticCell and returns its result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed {
    public class GridStaticCellSelector : IGridCellSelector {
        private readonly IGridStaticCellPresenter _presenter;

        public GridStaticCellSelector(IGridStaticCellPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IGridCellMapper<T> mapper) {
            return mapper.StaticCell(_presenter);
        }
    }
}
