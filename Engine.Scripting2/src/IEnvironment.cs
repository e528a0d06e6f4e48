namespace Engine.Scripting2;

/// <summary>
/// Binds names to items: values at run time, symbols at design time, modules in both.
/// </summary>
public interface IEnvironment<T>
{
    /// <summary>
    /// An unknown name gives an empty Maybe.
    /// </summary>
    Maybe<T> Get(string name);

    IEnumerable<string> KnownNames();
}

/// <summary>
/// An environment whose bindings can be written; writing a known name replaces its item.
/// </summary>
public interface IMutableEnvironment<T> : IEnvironment<T>
{
    void Write(string key, T value);
}
