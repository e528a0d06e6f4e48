/*
 * Workflow-step presenter for a diagnostic view, exposing initialize and three movement actions:
 * back, forward and next.
 */
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface IDiagnosticStatePresenter : IWorkflowStepPresenter<IDiagnosticView>, IViewPresenter<IDiagnosticView>,
    IWorkflowStepPresenter
{
    IPresenterAction OnInitialize { get; }

    IPresenterAction OnMoveBack { get; }

    IPresenterAction OnMoveForward { get; }

    IPresenterAction OnMoveNext { get; }
}
