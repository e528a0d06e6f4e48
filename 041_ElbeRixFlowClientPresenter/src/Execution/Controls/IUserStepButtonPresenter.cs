/*
 * Presenter for a step button, bound to IUserStepButtonView, that is also an IStepButtonPresenter
 * and adds a click command.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IUserStepButtonPresenter : IControlPresenter<IUserStepButtonView>,
        IStepButtonPresenter
    {
        IUICommand OnClicked { get; }
    }
}
