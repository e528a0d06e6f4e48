/*
 * Join-step presenter contract that adds a startable OnInitialize to both step-presenter
 * interfaces.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IJoinStepPresenter : IWorkflowStepPresenter<IJoinStepView>, IWorkflowStepPresenter
    {
        IStartableCommand OnInitialize { get; }
    }
}
