namespace Engine.Scripting2;

/// <summary>
/// An environment over a dictionary. With makeReadonly the entries are copied, so later changes to
/// the dictionary are not seen; without it the dictionary is read as it is at each lookup. Names
/// are listed in the dictionary's order.
/// </summary>
public sealed class DictionaryEnvironment<T> : IEnvironment<T>
{
    private readonly IReadOnlyDictionary<string, T> _values;

    public DictionaryEnvironment(IReadOnlyDictionary<string, T> values, bool makeReadonly = true)
    {
        _values = makeReadonly ? values.ToDictionary(p => p.Key, p => p.Value, StringComparer.Ordinal) : values;
    }

    public Maybe<T> Get(string name) => _values.TryGetValue(name, out var value) ? value : Maybe.None;

    public IEnumerable<string> KnownNames() => _values.Keys;
}
