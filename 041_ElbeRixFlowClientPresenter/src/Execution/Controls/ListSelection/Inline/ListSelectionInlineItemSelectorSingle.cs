/*
 * Wraps an inline row presenter for the mapper's ListSelectionInlineItemSingle method, so mappers
 * can render single-selection rows apart from multi-selection ones.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
	public class ListSelectionInlineItemSelectorSingle : IControlSelector
	{
		private readonly IListSelectionInlineItemPresenter _presenter;

		public ListSelectionInlineItemSelectorSingle(IListSelectionInlineItemPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListSelectionInlineItemSingle(_presenter);
		}
	}
}
