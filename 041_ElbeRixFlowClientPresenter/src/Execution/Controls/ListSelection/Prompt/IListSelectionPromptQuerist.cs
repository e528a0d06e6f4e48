/*
 * Supplies the prompt text, whether search is offered, the current filter, and the selection and
 * multiselect flags.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    public interface IListSelectionPromptQuerist
    {
        string Text();
        bool Searchable();
        string Filter();
        bool HasSelection();
        bool AllowMultiSelection();
    }
}
