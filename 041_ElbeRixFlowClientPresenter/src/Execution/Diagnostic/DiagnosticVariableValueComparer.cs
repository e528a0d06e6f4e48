/*
 * Sorts sibling variables by their text value.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public class DiagnosticVariableValueComparer : DiagnosticVariableComparer
{
    protected override int CompareVariablesOnSameLevel(DiagnosticVariable a, DiagnosticVariable b)
    {
        // Two simple variables compare by value and two complex ones by name, while a simple
        // variable always sorts after a complex one.
        return ((a as SimpleVariable)?.Value, (b as SimpleVariable)?.Value) switch
        {
            (string x, string y) => string.Compare(x, y, StringComparison.InvariantCulture),
            (null, null) => string.Compare(a.Name, b.Name, StringComparison.InvariantCulture),
            (not null, _) => 1,
            _ => -1
        };
            
    }
}
