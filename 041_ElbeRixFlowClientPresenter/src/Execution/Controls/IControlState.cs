/*
 * Sets whether an input is in error. The message text defaults to empty.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlState
    {
        void UpdateInputState(bool error, string text = "");
    }
}
