/*
 * Wraps a category presenter so a mapper receives it through ListPresentationCategory;
 * ListPresentationGroup creates one for each titled category in the separated layout.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category
{
	public class ListPresentationCategorySelector : IControlSelector
	{
		private readonly IListPresentationCategoryPresenter _presenter;

		public ListPresentationCategorySelector(IListPresentationCategoryPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListPresentationCategory(_presenter);
		}
	}
}
