/*
 * Dispatches to the grid-table case of a control mapper and hands it the wrapped presenter, so
 * each caller gets its own result type per control kind.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridTableSelector : IControlSelector
    {
        private readonly IGridTablePresenter _presenter;

        public GridTableSelector(IGridTablePresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.GridTable(_presenter);
        }
    }
}
