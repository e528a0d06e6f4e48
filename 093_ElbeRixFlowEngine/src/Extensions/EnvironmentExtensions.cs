/*
 * Provides extension methods that read the name/value pairs held in an `IEnvironment` and build
 * new environments or dictionaries from them. `ForceMaterialize` rebuilds an environment with each
 * value passed through `ValueMaterializer` against one storage, and it keeps the original value
 * when that fails. `FindBinaries` walks every bound value and streams the treasures found inside
 * it. The `Value` helper does the per-value search.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Extensions;

public static class EnvironmentExtensions
{
    // Flow Engine Backend sometimes need to register values
    // only available as treasures while still kept as value in the environment.
    // This removes this.
    public static ValueTask<IEnvironment<Value>> ForceMaterialize(this IEnvironment<Value> environment, ITreasurer treasurer) 
        => ForceMaterialize(environment, new StorageToTreasureAdapter(treasurer));

    /// <summary>
    /// The same storage object serves as both storage arguments of `TryMaterialize`. The result is
    /// read-only, so callers cannot rebind names in it.
    /// </summary>
    public static async ValueTask<IEnvironment<Value>> ForceMaterialize(this IEnvironment<Value> environment,
        IStorage storage)
    {
        var materializedValues = new Dictionary<string, Value>();
    
        foreach (var name in environment.KnownNames())
        {
            // A name with no bound value is dropped from the materialized environment rather than
            // carried over.
            if (!environment.Get(name).TryGetValue(out var value)) continue;
        
            var materialized = await ValueMaterializer.TryMaterialize(value, storage, storage);
            materializedValues[name] = materialized.TryGetValue(out var m) ? m : value;
        }
    
        return new DictionaryEnvironment<Value>(materializedValues, makeReadonly: true);
    }

    /// <summary>
    /// Copies the current bindings into a new `DictionaryEnvironment`, so later changes to either
    /// one do not show up in the other.
    /// </summary>
    public static DictionaryEnvironment<T> Clone<T>(this IEnvironment<T> environment) 
        => new(environment.GetValuesFromEnvironment());
    
    public static IReadOnlyDictionary<string, T> GetValuesFromEnvironment<T>(this IEnvironment<T> environment)
    {
        var result = new Dictionary<string,T>();
        foreach (var name in environment.KnownNames())
        {
            var searchForValueResult = environment.Get(name); // Since we iterate through the names available, we should always get the value.
            if (searchForValueResult.TryGetValue(out var value))
            {
                result[name] = value;
            }
        }

        return result;
    }

    /// <summary>
    /// Gives every requested name an entry, using `defaultValue` when the environment has no
    /// binding for it. A repeated name in `names` writes the same key twice, so the result can have
    /// fewer entries than `names.Count`.
    /// </summary>
    public static Dictionary<string, T> GetValuesFromEnvironment<T>(
        this IEnvironment<T> environment,
        IReadOnlyCollection<string> names,
        T defaultValue)
    {
        var results = new Dictionary<string, T>(names.Count);
        foreach (string name in names)
        {
            var searchForValueResult = environment.Get(name);
            results[name] = searchForValueResult.Otherwise(defaultValue);
        }

        return results;
    }
    
    /// <summary>
    /// Yields lazily, name by name, so only the part of the environment that has been consumed is
    /// searched.
    /// </summary>
    public static async IAsyncEnumerable<Treasure> FindBinaries(this IEnvironment<Value> values) 
    {
        foreach (var name in values.KnownNames())
        {
            var value = values.Get(name);
            if (!value.TryGetValue(out var v))
            {
                continue;
            }

            await foreach (var treasure in v.FindBinaries())
            {
                yield return treasure;
            }
        }
    }
    
    /// <summary>
    /// Duplicate identities found in several values collapse into one entry in the set.
    /// </summary>
    public static ValueTask<ImmutableHashSet<TreasureId>> FindBinariesIds(this IEnvironment<Value> values, CancellationToken cancellationToken = default) 
        => FindBinaries(values).Select(t => t.Identity).ToImmutableHashSetAsync(cancellationToken);
}
