using System.Diagnostics.CodeAnalysis;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.Data;

/// <summary>
/// Represents a read-only dictionary containing exactly one entry.
/// </summary>
readonly record struct SingleEntryDictionary : IReadOnlyDictionary<string, Value>
{
    /// <summary>
    /// A default instance has a null key, so a null lookup key matches it.
    /// </summary>
    readonly string _key;
    readonly Value _value;

    /// <summary>
    /// Creates a dictionary holding a single entry.
    /// </summary>
    /// <param name="key">The key of the single entry.</param>
    /// <param name="value">The value of the entry associated with the specified key.</param>
    public SingleEntryDictionary(string key, Value value)
    {
        _key = key;
        _value = value;
    }

    /// <summary>
    /// Gets the number of elements in the dictionary.
    /// </summary>
    /// <returns>
    /// This is the number of key/value pairs in the <see cref="T:System.Collections.Generic.IReadOnlyCollection`1" />.
    /// </returns>
    /// <remarks>
    /// This type is always read-only. Please see class description and remarks for more details. 
    /// </remarks>
    public int Count => 1;
    
    /// <summary>
    /// Gets an enumerable collection that contains the keys in the read-only dictionary.
    /// </summary>
    /// <returns>An enumerable collection that contains the keys in the read-only dictionary.</returns>
    /// <remarks>
    /// This type is always read-only. Please see class description and remarks for more details. 
    /// </remarks>
    public IEnumerable<string> Keys => [_key];
    
    /// <summary>
    /// Gets an enumerable collection that contains the values in the read-only dictionary.
    /// </summary>
    /// <returns>An enumerable collection that contains the values in the read-only dictionary.</returns>
    /// <remarks>
    /// This type is always read-only. Please see class description and remarks for more details. 
    /// </remarks>
    public IEnumerable<Value> Values => [_value];
    
    /// <summary>
    /// Gets the element that has the specified key in the read-only dictionary.
    /// </summary>
    /// <param name="key">The key to locate.</param>
    /// <exception cref="KeyNotFoundException">
    /// The key of the entry is different from <paramref name="key"/>.
    /// </exception>
    /// <value>
    /// Always returns the value of the single entry if the key matches the entry's key.
    /// </value>
    /// <returns>The element that has the specified key in the read-only dictionary.</returns>
    public Value this[string key] => key == _key ? _value : throw new KeyNotFoundException($"The key '{key}' was not found.");

    /// <summary>
    /// Determines whether the read-only dictionary contains an element that has the specified key.
    /// </summary>
    /// <param name="key">The key to locate.</param>
    /// <returns>
    /// Returns <see langword="true"/> if the key matches the entry's key; otherwise, <see langword="false"/>.
    /// </returns>
    public bool ContainsKey(string key) => key == _key;

    /// <summary>
    /// Gets the value that is associated with the specified key.
    /// </summary>
    /// <param name="key">The key to locate.</param>
    /// <param name="value">When this method returns, contains the value associated with the specified key if the key matches the entry's key; otherwise, the default value for the type of the <paramref name="value"/> parameter.</param>
    /// <returns>Returns <see langword="true"/> if the key matches the entry's key; otherwise, <see langword="false"/>.</returns>
    public bool TryGetValue(string key, [MaybeNullWhen(false)] out Value value)
    {
        // Uses the same ordinal comparison as the indexer and ContainsKey, so all three agree on
        // which keys match.
        if (key == _key)
        {
            value = _value;
            return true;
        }

        // On a miss the out value is null, which MaybeNullWhen(false) allows.
        value = null;
        return false;
    }

    /// <summary>
    /// Returns an enumerator that iterates through the read-only dictionary.
    /// </summary>
    /// <returns>An enumerator containing a single key-value pair.</returns>
    public IEnumerator<KeyValuePair<string, Value>> GetEnumerator()
    {
        // The enumerator is an iterator, so every call produces a new enumerator object even
        // though the type is a struct.
        yield return new KeyValuePair<string, Value>(_key, _value);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
