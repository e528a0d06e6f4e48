/*
 * Wraps a prompt presenter for the mapper's ListPresentationPrompt method; ListPresentationGroup's
 * ControlSelectors yields it before all list selectors.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt
{
	public class ListPresentationPromptSelector : IControlSelector
	{
		private readonly IListPresentationPromptPresenter _presenter;

		public ListPresentationPromptSelector(IListPresentationPromptPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListPresentationPrompt(_presenter);
		}
	}
}
