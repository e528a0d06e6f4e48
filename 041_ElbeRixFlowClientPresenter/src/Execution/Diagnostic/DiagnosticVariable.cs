namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public abstract record DiagnosticVariable(string Name, DiagnosticVariableType Type, DiagnosticVariable? Parent)
{
    /// <summary>
    /// False when this is not a ComplexVariable, and also when a complex variable has an empty
    /// child list.
    /// </summary>
    public bool HasChildren => (this as ComplexVariable)?.Children.Count > 0;

    /// <summary>
    /// Name is tried first, so a variable whose name matches never has its values searched.
    /// </summary>
    public bool ContainsNameOrValue(string s) => ContainsName(s) || ContainsValue(s);
    public abstract bool ContainsName(string name);
    public abstract bool ContainsValue(string value);

    /// <summary>
    /// A VariablePath is a path that identifies a diagnostic variable in the context
    /// of its position in a tree. The path consist of variable names and as such it
    /// is the equivalent of a legal and a unique file system path, but they identify
    /// diagnostic variables instead of files or directories. The method is lazy, since
    /// it is only calculated on demand (it only rarely needs to be calculated).
    /// </summary>
    public virtual VariablePath VariablePath => GetVariablePath();

    // Return the VariablePath that corresponds to this variable, and is
    // identified by its position in the tree.
    private VariablePath GetVariablePath() => new VariablePath(Name, Parent?.VariablePath);
}
