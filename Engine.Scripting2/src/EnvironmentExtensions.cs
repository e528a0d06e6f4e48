namespace Engine.Scripting2;

public static class EnvironmentExtensions
{
    /// <summary>
    /// Layers <paramref name="layer"/> on top of the environment: its names hide the same names
    /// below. Both stay live, so later changes to either are seen.
    /// </summary>
    public static IEnvironment<T> Extend<T>(this IEnvironment<T> environment, IEnvironment<T> layer)
        => environment is EmptyEnvironment<T> ? layer : new LayeredEnvironment<T>(layer, environment);

    /// <summary>
    /// A live view that maps each item when it is looked up.
    /// </summary>
    public static IEnvironment<TResult> Select<T, TResult>(this IEnvironment<T> environment, Func<T, TResult> selector)
        => new MappedEnvironment<T, TResult>(environment, selector);

    private sealed class LayeredEnvironment<T>(IEnvironment<T> top, IEnvironment<T> bottom) : IEnvironment<T>
    {
        public Maybe<T> Get(string name) => top.Get(name) is { IsSome: true } found ? found : bottom.Get(name);

        public IEnumerable<string> KnownNames() => top.KnownNames().Concat(bottom.KnownNames()).Distinct();
    }

    private sealed class MappedEnvironment<T, TResult>(IEnvironment<T> inner, Func<T, TResult> selector) : IEnvironment<TResult>
    {
        public Maybe<TResult> Get(string name) => inner.Get(name).Select(selector);

        public IEnumerable<string> KnownNames() => inner.KnownNames();
    }
}
