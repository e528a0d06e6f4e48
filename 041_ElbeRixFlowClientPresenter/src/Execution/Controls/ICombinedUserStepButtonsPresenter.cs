/*
 * Control presenter for a combined set of user-step buttons that is also an IStepButtonPresenter;
 * its click command takes an integer.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface ICombinedUserStepButtonsPresenter : IControlPresenter<ICombinedUserStepButtonsView>, IStepButtonPresenter
    {
        IUICommand<int> OnClicked { get; }
    }
}
