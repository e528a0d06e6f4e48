/*
 * Routes an inline category presenter to the mapper's inline category method, so each mapper can
 * turn it into its own result type T without type checks.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public class ListSelectionInlineCategorySelector : IControlSelector
    {
        private readonly IListSelectionInlineCategoryPresenter _presenter;

        public ListSelectionInlineCategorySelector(IListSelectionInlineCategoryPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.ListSelectionInlineCategory(_presenter);
    }
}
