/*
 * Diagnostic variable with child variables, whose name and value searches recurse through the
 * whole subtree below it.
 */
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public record ComplexVariable(string Name, DiagnosticVariableType Type, List<DiagnosticVariable> Children, DiagnosticVariable? Parent)
    : DiagnosticVariable(Name, Type, Parent)
{
    public override bool ContainsName(string name) => Name.AsSpan().Contains(name.AsSpan(), StringComparison.InvariantCultureIgnoreCase) || ContainsChildWithName(name);
    public bool ContainsChildWithName(string name) => Children.Any(x => x.ContainsName(name));

    /// <summary>
    /// A complex variable has no value of its own, so it matches a value only through some
    /// descendant.
    /// </summary>
    public override bool ContainsValue(string value) => Children.Any(x => x.ContainsValue(value));
}
