/*
 * Wraps a row presenter for the mapper's ListPresentationItem method; ListPresentationGroup yields
 * one for each position of each category.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item
{
	public class ListPresentationItemSelector : IControlSelector
	{
		private readonly IListPresentationItemPresenter _presenter;

		public ListPresentationItemSelector(IListPresentationItemPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListPresentationItem(_presenter);
		}
	}
}
