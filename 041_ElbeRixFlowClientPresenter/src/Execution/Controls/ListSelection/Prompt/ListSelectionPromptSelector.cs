/*
 * Routes a prompt presenter to the mapper's prompt method, so each mapper builds its own result
 * type T for the prompt control.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    public class ListSelectionPromptSelector : IControlSelector
    {
        private readonly IListSelectionPromptPresenter _presenter;

        public ListSelectionPromptSelector(IListSelectionPromptPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.ListSelectionPrompt(_presenter);
    }
}
