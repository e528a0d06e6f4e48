/*
 * Binds a single name. Get matches only that exact name with ordinal string equality, and
 * KnownNames lists just that name.
 */
namespace Engine.Scripting2;

/// <summary>
/// An environment with exactly one binding.
/// </summary>
public sealed class SingletonEnvironment<T> : IEnvironment<T>
{
    private readonly string _name;
    private readonly T _value;

    public SingletonEnvironment(string name, T value)
    {
        _name = name;
        _value = value;
    }

    public Maybe<T> Get(string name) => name == _name ? _value : Maybe.None;

    public IEnumerable<string> KnownNames() => [_name];
}
