/*
 * Takes new filter text from a list selection prompt.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    public interface IListSelectionPromptMutator
    {
        void UpdateFilter(string value);
    }
}
