/*
 * Holds named values in a dictionary whose keys compare ordinally and case-sensitively. Write adds
 * a value or overwrites the existing one, Get wraps a hit or returns None, and KnownNames hands
 * out the live key collection, so later writes show through it.
 */
using System;
using System.Collections.Generic;
using Engine.Scripting2;

namespace ElbeRix.Flow.Engine.Runtime;

public class MutableEnvironment<T>(int capacity = 0) : IMutableEnvironment<T>
{
    private static readonly Maybe<T> None = Maybe.None;
    private readonly Dictionary<string, T> _environment = new Dictionary<string, T>(capacity, StringComparer.Ordinal);

    public IEnumerable<string> KnownNames()
    {
        return _environment.Keys;
    }

    public Maybe<T> Get(string name)
    {
        return _environment.TryGetValue(name, out var value) ? value : None;
    }

    public void Write(string key, T value)
    {
        _environment[key] = value;
    }
}
