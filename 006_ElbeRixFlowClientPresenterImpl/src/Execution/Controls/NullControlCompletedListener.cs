/*
 * Completion listener whose ControlCompleted does nothing; PinnedStepBridge passes it to its
 * selector factory.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class NullControlCompletedListener : IControlCompletedListener
    {
        public void ControlCompleted(IControlPresenter presenter)
        {
        }
    }
}
