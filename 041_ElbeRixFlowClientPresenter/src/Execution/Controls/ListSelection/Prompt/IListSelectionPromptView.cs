/*
 * View contract for a list selection prompt; UpdateFilter later replaces only the filter text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    public interface IListSelectionPromptView
    {
        void Initialize(string text, bool searchable, string filter, bool canUseCameraScanner);
        void UpdateFilter(string value);
    }
}
