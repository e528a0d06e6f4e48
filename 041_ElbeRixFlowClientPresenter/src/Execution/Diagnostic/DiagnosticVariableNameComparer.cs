/*
 * Sorts variables that share a parent by name, using case-sensitive invariant-culture comparison.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public class DiagnosticVariableNameComparer : DiagnosticVariableComparer
{
    protected override int CompareVariablesOnSameLevel(DiagnosticVariable a, DiagnosticVariable b) => string.Compare(a.Name, b.Name, StringComparison.InvariantCulture);
}
