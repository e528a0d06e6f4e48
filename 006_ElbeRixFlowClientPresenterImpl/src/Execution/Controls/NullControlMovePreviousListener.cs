/*
 * Focus-move listener that refuses every move: both checks return false and MoveToPreviousControl
 * does nothing. PinnedStepBridge hands it to its selector factory.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class NullControlMovePreviousListener : IControlMoveFocusListener
    {
        public bool CanMoveToPreviousControl(IControlPresenter presenter) => false;

        public bool CouldMoveToNextControl(IControlPresenter presenter) => false;

        public void MoveToPreviousControl(IControlPresenter presenter)
        {
        }
    }
}
