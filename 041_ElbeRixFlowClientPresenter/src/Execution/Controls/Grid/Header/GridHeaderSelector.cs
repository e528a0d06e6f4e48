/*
 * Chooses the grid-header branch of a control mapper and hands it this selector's presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header
{
    public class GridHeaderSelector : IControlSelector
    {
        private readonly IGridHeaderPresenter _presenter;

        public GridHeaderSelector(IGridHeaderPresenter presenter)
        {
            _presenter = presenter;
        }
        public T Select<T>(IControlMapper<T> mapper) => mapper.GridHeader(_presenter);
    }
}
