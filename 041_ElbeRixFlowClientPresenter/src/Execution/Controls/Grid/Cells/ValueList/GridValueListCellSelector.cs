/*
 * Routes a grid cell mapper to its value-list case: Select hands the held presenter to
 * mapper.ValueListCell and returns the mapper's result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList {
    public class GridValueListCellSelector : IGridCellSelector {
        private readonly IGridValueListCellPresenter _presenter;

        public GridValueListCellSelector(IGridValueListCellPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IGridCellMapper<T> mapper) {
            return mapper.ValueListCell(_presenter);
        }
    }
}
