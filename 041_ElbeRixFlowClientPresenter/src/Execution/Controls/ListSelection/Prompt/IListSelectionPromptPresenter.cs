/*
 * Presenter contract for a list selection prompt: a string filter command and a camera scanner
 * IUICommand.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    public interface IListSelectionPromptPresenter : IControlPresenter<IListSelectionPromptView>
    {
        Shared.IStartableCommand<string> OnChangeFilter { get; }
        Shared.IUICommand OnRequestCameraScanner { get; }
    }
}
