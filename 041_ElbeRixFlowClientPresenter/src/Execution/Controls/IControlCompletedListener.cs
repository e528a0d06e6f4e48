/*
 * Callback through which a control presenter reports that it is completed.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlCompletedListener
    {
        void ControlCompleted(IControlPresenter presenter);
    }
}
