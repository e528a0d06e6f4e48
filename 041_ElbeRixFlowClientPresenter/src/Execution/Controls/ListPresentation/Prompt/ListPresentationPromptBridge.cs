/*
 * Serves a prompt string captured at construction, so later changes to the source prompt are not
 * seen.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt
{
	public class ListPresentationPromptBridge : IListPresentationPromptQuerist
	{
		private readonly string _prompt;

		public ListPresentationPromptBridge(string prompt)
		{
			_prompt = prompt;
		}

		public string Prompt()
		{
			return _prompt;
		}
	}
}
