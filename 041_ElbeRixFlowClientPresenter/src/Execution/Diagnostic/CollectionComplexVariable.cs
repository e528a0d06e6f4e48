/*
 * Complex variable that also exposes its current number of children, read live from Children.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public sealed record CollectionComplexVariable(string Name, DiagnosticVariableType Type, List<DiagnosticVariable> Children, DiagnosticVariable? Parent)
    : ComplexVariable(Name, Type, Children, Parent)
{
    public int NbrOfChildren => Children.Count;
}
