/*
 * Shows a category header in the separated list layout by passing the querist's text to the view
 * once, during Initialize; nothing updates it afterwards.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category
{
	public class ListPresentationCategoryPresenter : ControlPresenter<IListPresentationCategoryView>,
		IListPresentationCategoryPresenter
	{
		private readonly IListPresentationCategoryQuerist _querist;

		public ListPresentationCategoryPresenter(IListPresentationCategoryQuerist querist)
		{
			_querist = querist;
		}

		public override void Initialize(IListPresentationCategoryView view)
		{
			view.Initialize(_querist.Text());
		}
	}
}
