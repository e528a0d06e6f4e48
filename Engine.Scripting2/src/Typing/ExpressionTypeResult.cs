namespace Engine.Scripting2.Typing;

/// <summary>
/// The type of a checked expression and the problems found, in the order found. Also keeps
/// the names the expression was checked against, for completion.
/// </summary>
public sealed class ExpressionTypeResult
{
    internal ExpressionTypeResult(Tau type, IReadOnlyList<Located<TypeError>> errors, IEnvironment<Symbol> types,
        IEnvironment<IModule<Symbol>> modules)
    {
        Type = type;
        Errors = errors;
        Types = types;
        Modules = modules;
    }

    public Tau Type { get; }

    public IReadOnlyList<Located<TypeError>> Errors { get; }

    internal IEnvironment<Symbol> Types { get; }

    internal IEnvironment<IModule<Symbol>> Modules { get; }
}

/// <summary>
/// A resolved type, or a null Type when the written type names something unknown.
/// </summary>
public sealed record TypeExpressionResult(Tau Type, IReadOnlyList<Located<TypeError>> Errors);
