/*
 * Lets a control mapper pick its empty-grid output by calling GridEmpty with the wrapped
 * presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    internal class GridEmptySelector : IControlSelector
    {
        private readonly IGridEmptyPresenter _presenter;

        public GridEmptySelector(IGridEmptyPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.GridEmpty(_presenter);
    }
}
