/*
 * View contract for a list presentation prompt, set up once with its text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt
{
    public interface IListPresentationPromptView
    {
        void Initialize(string prompt);
    }
}
