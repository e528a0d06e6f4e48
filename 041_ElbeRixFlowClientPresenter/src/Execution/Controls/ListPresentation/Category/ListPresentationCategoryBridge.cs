/*
 * Serves a category title as a string captured at construction, so later changes to the source
 * title are not seen.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category
{
	public class ListPresentationCategoryBridge : IListPresentationCategoryQuerist
	{
		private readonly string _categoryText;

		public ListPresentationCategoryBridge(string categoryText)
		{
			_categoryText = categoryText;
		}

		public string Text()
		{
			return _categoryText;
		}
	}
}
