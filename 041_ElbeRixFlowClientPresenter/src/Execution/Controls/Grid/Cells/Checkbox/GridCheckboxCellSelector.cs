/*
 * Routes a grid cell mapper to its checkbox case: Select hands the held presenter to
 * mapper.CheckBoxCell and returns the mapper's result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox {
    public class GridCheckboxCellSelector : IGridCellSelector {
        private readonly IGridCheckboxCellPresenter _presenter;

        public GridCheckboxCellSelector(IGridCheckboxCellPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IGridCellMapper<T> mapper) {
            return mapper.CheckBoxCell(_presenter);
        }
    }
}
