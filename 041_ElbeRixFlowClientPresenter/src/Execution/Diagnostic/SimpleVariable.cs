/*
 * Leaf diagnostic variable that holds a text value.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public record SimpleVariable(string Name, DiagnosticVariableType Type, string Value, DiagnosticVariable? Parent)
    : DiagnosticVariable(Name, Type, Parent)
{
    /// <summary>
    /// Name and value searches are case-insensitive substring matches under the invariant culture.
    /// </summary>
    public override bool ContainsName(string name) => Name.AsSpan().Contains(name.AsSpan(), StringComparison.InvariantCultureIgnoreCase);
    public override bool ContainsValue(string value) => Value.AsSpan().Contains(value.AsSpan(), StringComparison.InvariantCultureIgnoreCase);
}
