/*
 * Lets a control ask to move focus back, check whether that is possible, and check whether a
 * forward move could happen.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlMoveFocusListener
    {
        void MoveToPreviousControl(IControlPresenter presenter);
        bool CanMoveToPreviousControl(IControlPresenter presenter);
        bool CouldMoveToNextControl(IControlPresenter presenter);
    }
}
