/*
 * Reads a check box control's prompt text and its current checked state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox
{
    public interface ICheckBoxQuerist
    {
        string Prompt();
        bool IsChecked();
    }
}
