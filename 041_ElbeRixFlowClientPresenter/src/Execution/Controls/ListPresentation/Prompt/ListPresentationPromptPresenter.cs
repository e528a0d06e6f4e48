/*
 * Shows the list prompt in the separated layout by handing the querist's prompt to the view once,
 * during Initialize; ListPresentationGroup always creates one in that layout.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt
{
	public class ListPresentationPromptPresenter : ControlPresenter<IListPresentationPromptView>,
		IListPresentationPromptPresenter
	{
		private readonly IListPresentationPromptQuerist _querist;

		public ListPresentationPromptPresenter(IListPresentationPromptQuerist querist)
		{
			_querist = querist;
		}

		public override void Initialize(IListPresentationPromptView view)
		{
			view.Initialize(_querist.Prompt());
		}
	}
}
