namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

/// <summary>
/// This is a type of variable used when diagnostic history can't find a variable
/// on a certain (path-able) path. It's only used in the context of the penultimate
/// path in variable path, e.g. D1.D2.D3 is the path for a definition D3 that can't be
/// found in the context of definition D2's context in definition D1's context, an instance
/// of PinnedNonExistingVariable whose Name is D3 and StoredPath is D1.D2 can be added to
/// aid in the add request of the path to the diagnostic history when the frontend requests it.
/// It also aids in displaying the variable.
/// </summary>
public sealed record PinnedNonExistingVariable(VariablePath StoredPath, string Name)
    : SimpleVariable(Name, DiagnosticVariableType.Unknown, "-", null)
{
    /// <summary>
    /// The path comes from StoredPath rather than Parent, because this variable is created with no
    /// parent and sits outside any tree.
    /// </summary>
    public override VariablePath VariablePath => StoredPath;
}
