/*
 * Supplies a diagnostic step's instance id and event, and the irreversible steps affected by
 * moving back.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface IDiagnosticStateQuerist
{
    StepInstanceId StepInstanceIdentifier();

    DiagnosticEvent Event();

    bool CanGoBackWithConsequences();

    IReadOnlyList<string> GetIrreversibleStepsOnBack();
}
