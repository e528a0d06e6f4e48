/*
 * Step-button contract: builds a control selector and refreshes the button's enabled state.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IStepButtonPresenter
    {
        IControlSelector CreateSelector();
        void UpdateEnabledness();
    }
}
