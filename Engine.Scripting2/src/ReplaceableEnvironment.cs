namespace Engine.Scripting2;

/// <summary>
/// An environment that forwards to another one, which can be swapped at any time. It starts out
/// empty.
/// </summary>
public sealed class ReplaceableEnvironment<T> : IEnvironment<T>
{
    private IEnvironment<T> _inner = EmptyEnvironment<T>.Instance;

    public void ReplaceEnv(IEnvironment<T> environment) => _inner = environment;

    public Maybe<T> Get(string name) => _inner.Get(name);

    public IEnumerable<string> KnownNames() => _inner.KnownNames();
}
