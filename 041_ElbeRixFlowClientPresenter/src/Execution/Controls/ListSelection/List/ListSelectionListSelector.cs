/*
 * Routes a list presenter to the mapper's grouped list method, letting each mapper produce its own
 * result type T for this control.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List
{
    public class ListSelectionListSelector : IControlSelector
    {
        private readonly IListSelectionListPresenter _presenter;

        public ListSelectionListSelector(IListSelectionListPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.ListSelectionGroupedList(_presenter);
    }
}
