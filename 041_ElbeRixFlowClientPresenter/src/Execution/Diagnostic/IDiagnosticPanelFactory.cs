/*
 * Creates the diagnostic panel presenter; CanCreatePresenter lets callers check first, and
 * CreatePresenter returns an IMaybe.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticPanelFactory
{
    IMaybe<DiagnosticPanelViewPresenter> CreatePresenter();

    bool CanCreatePresenter();
}
