/*
 * Wraps the grouped list presenter for the mapper's ListPresentationGroupedList method; the
 * grouped layout uses it as its only selector when data exists.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
	public class ListPresentationListSelector : IControlSelector
	{
		private readonly IListPresentationListPresenter _presenter;

		public ListPresentationListSelector(IListPresentationListPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListPresentationGroupedList(_presenter);
		}
	}
}
