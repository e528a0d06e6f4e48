/*
 * Supplies the prompt string, the single value IImageSelectionHeaderView.Initialize takes.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header
{

    public interface IImageSelectionHeaderQuerist
    {
        string Prompt();
    }
}
