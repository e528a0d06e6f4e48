/*
 * Layers a mutable delta over a base environment: reads prefer delta values, and each name is
 * listed once across both. It also tracks names whose values may not be materialized yet, which
 * covers all base names unless the caller vouches for them, plus each name written without that
 * guarantee. MaterializeValues later passes each tracked value through ValueMaterializer with the
 * given storage. It writes successful results into the delta and untracks every name it visits.
 */
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Runtime;

/// <summary>
/// A runtime environment that allows a delta of changes but is backed an initial environment as base.
/// </summary>
internal class WalkEnvironment : IMutableEnvironment<Value>
{
    private readonly IEnvironment<Value> _initialValues;
    private readonly MutableEnvironment<Value> _delta = new MutableEnvironment<Value>();
    /// <summary>
    /// Names whose current value may still need materializing. MaterializeValues removes an entry
    /// once it visits it, whether or not materializing succeeded.
    /// </summary>
    private readonly HashSet<string> _noneMaterializedVariableNames = new HashSet<string>();
    public WalkEnvironment(IEnvironment<Value> initialValues, bool isEnvironmentGuaranteedMaterialized)
    {
        _initialValues = initialValues;
        if (!isEnvironmentGuaranteedMaterialized)
        {
            _noneMaterializedVariableNames.UnionWith(initialValues.KnownNames());
        }
    }

    public IEnvironment<Value> Delta => _delta;
    public IEnumerable<string> KnownNames() => _delta.KnownNames().Concat(_initialValues.KnownNames()).Distinct();

    public Maybe<Value> Get(string name) => _delta.Get(name) is { IsSome: true } valueInDelta
        ? valueInDelta
        : _initialValues.Get(name);

    public void Write(string key, Value value)
    {
        // The interface write assumes nothing about the value, so the name is always tracked.
        Write(key, value, isGuaranteedMaterialized: false);
    }

    internal void Write(string key, Value value, bool isGuaranteedMaterialized)
    {
        // A guaranteed write does not untrack a name that is already tracked, so a later
        // MaterializeValues still visits it.
        _delta.Write(key, value);
        if (!isGuaranteedMaterialized)
        {
            _noneMaterializedVariableNames.Add(key);
        }
    }

    public void AddFrom(IReadOnlyDictionary<string, Value> values, bool areValuesGuaranteedMaterialized)
    {
        foreach (var keyValuePair in values)
        {
            Write(keyValuePair.Key, keyValuePair.Value, areValuesGuaranteedMaterialized);
        }
    }

    public void AddFrom(IEnvironment<Value> environment, bool isEnvironmentGuaranteedMaterialized)
    {
        foreach (var name in environment.KnownNames())
        {
            var maybe = environment.Get(name);
            // Names that are listed but hold no value are skipped.
            if (maybe.TryGetValue(out var value))
            {
                Write(name, value, isEnvironmentGuaranteedMaterialized);
            }
        }
    }

    /// <summary>
    /// Stores not yet materialized values in the given storage.
    /// </summary>
    /// <param name="storage">The storage to store non materialized values in.</param>
    public async ValueTask MaterializeValues(IStorage storage)
    {
        foreach (var name in _noneMaterializedVariableNames)
        {
            var deltaValue = _delta.Get(name);
            if (deltaValue.IsSome)
            {
                await Materialize(name, deltaValue, storage);
            }
            else
            {
                // A tracked name missing from the delta falls back to the base value. Any
                // materialized result goes into the delta, so the base environment is never
                // changed.
                await Materialize(name, _initialValues.Get(name), storage);
            }
        }
    }

    private async ValueTask Materialize(string name, Maybe<Value> maybe, IStorage storage)
    {
        if (!maybe.TryGetValue(out var value))
        {
            return;
        }

        var materializeResult = await ValueMaterializer.TryMaterialize(value, storage, storage);
        if (materializeResult.TryGetValue(out var materializedValue))
        {
            _delta.Write(name, materializedValue);
        }

        _noneMaterializedVariableNames.Remove(name);
    }
}
