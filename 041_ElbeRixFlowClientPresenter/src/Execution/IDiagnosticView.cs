/*
 * Receives the diagnostic event and whether going back has consequences.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface IDiagnosticView
{
    void Initialize(DiagnosticEvent evt, bool canGoBackWithConsequences);
}
