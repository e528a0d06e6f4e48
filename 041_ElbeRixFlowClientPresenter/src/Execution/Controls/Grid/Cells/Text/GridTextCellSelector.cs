/*
 * Routes a grid cell mapper to its text case: Select passes the held presenter to mapper.TextCell
 * and returns its result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text {
    public class GridTextCellSelector : IGridCellSelector {
        private readonly IGridTextCellPresenter _presenter;

        public GridTextCellSelector(IGridTextCellPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IGridCellMapper<T> mapper) {
            return mapper.TextCell(_presenter);
        }
    }
}
