namespace Engine.Scripting2.Typing;

/// <summary>
/// What the type checker knows about a name: its type and where it was declared.
/// </summary>
public sealed record Symbol(Tau Type, Origin Origin);

public abstract record Origin;

/// <summary>
/// For symbols whose declaration is not known, such as host variables.
/// </summary>
public sealed record UnknownOrigin : Origin
{
    private UnknownOrigin() { }

    public static UnknownOrigin Instance { get; } = new();
}
