/*
 * Wraps an inline row presenter for the mapper's ListSelectionInlineItemMulti method; it differs
 * from the single variant only in which mapper method it calls.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
	public class ListSelectionInlineItemSelectorMulti : IControlSelector
	{
		private readonly IListSelectionInlineItemPresenter _presenter;

		public ListSelectionInlineItemSelectorMulti(IListSelectionInlineItemPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListSelectionInlineItemMulti(_presenter);
		}
	}
}
