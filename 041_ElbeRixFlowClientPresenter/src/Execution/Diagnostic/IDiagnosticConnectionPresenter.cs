/*
 * Presenter for the diagnostic-connection page, exposing one initialize action plus the page and
 * view-enrolment contracts.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionPresenter : IPagePresenter<IDiagnosticConnectionView>,
    IViewPresenter<IDiagnosticConnectionView>
{
    IPresenterAction OnInitialize { get; }
}
