/*
 * Receives a check box's prompt and initial checked state in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox
{
    public interface ICheckBoxView
    {
        void Initialize(string prompt, bool isChecked);
    }
}
