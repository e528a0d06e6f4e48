/*
 * Supplies the prompt text for a list presentation's prompt view.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt
{
    public interface IListPresentationPromptQuerist
    {
        string Prompt();
    }
}
