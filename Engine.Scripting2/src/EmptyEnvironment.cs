namespace Engine.Scripting2;

/// <summary>
/// The environment that knows no names.
/// </summary>
public sealed class EmptyEnvironment<T> : IEnvironment<T>
{
    private EmptyEnvironment() { }

    public static EmptyEnvironment<T> Instance { get; } = new();

    public Maybe<T> Get(string name) => Maybe.None;

    public IEnumerable<string> KnownNames() => [];
}
