/*
 * Routes a grid cell mapper to its numeric case: Select hands the held presenter to
 * mapper.NumericCell and returns the mapper's result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric {
    public class GridNumericCellSelector : IGridCellSelector {
        private readonly IGridNumericCellPresenter _presenter;

        public GridNumericCellSelector(IGridNumericCellPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IGridCellMapper<T> mapper) {
            return mapper.NumericCell(_presenter);
        }
    }
}
