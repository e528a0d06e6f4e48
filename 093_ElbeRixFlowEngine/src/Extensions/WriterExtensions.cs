/*
 * Provides `IJsonWriter` extensions that write environments, values and records under a named JSON
 * property in trinket format. Each call wraps the writer in a new `ValueTrinketJsonWriter` and
 * passes the `ITreasurer` peeked from the packing context, so that context must carry one for
 * binaries to be handled. Environments are flattened lazily into name/value pairs.
 */
using System.Collections.Generic;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Flow.Engine.Values;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Extensions;

public static class WriterExtensions {
    /// <summary>
    /// The pairs are produced while the dictionary is being written, so the environment is read
    /// during the write itself.
    /// </summary>
    public static ValueTask WriteEnvironmentInTrinketFormat(this IJsonWriter writer, string propertyName, IEnvironment<Value> values, PackingContext context) {
        return writer.ValueWriter().WriteDictionaryAsync(propertyName, EnumerateNamedValues(values), context.Peek<ITreasurer>());
    }

    public static ValueTask WriteValueInTrinketFormat(this IJsonWriter writer, string propertyName, Value value, PackingContext context) {
        return writer.ValueWriter().WriteAsync(propertyName, value, context.Peek<ITreasurer>());
    }
    
    public static ValueTask WriteRecordInTrinketFormat(this IJsonWriter writer,
        string propertyName,
        Value value,
        PackingContext context)
        => writer.ValueWriter().WriteRecordAsync(propertyName, value, context.Peek<ITreasurer>());
    
    public static ValueTask WriteRecordsInTrinketFormat(this IJsonWriter writer, 
        string propertyName, 
        IEnumerable<Value> values,
        PackingContext context) 
        => writer.ValueWriter().WriteRecordsAsync(propertyName, values, context.Peek<ITreasurer>());
    
    public static ValueTask WriteRecordDictionaryInTrinketFormat(
        this IJsonWriter writer,
        string propertyName,
        IEnumerable<KeyValuePair<string, Value>> values,
        PackingContext context)
        => writer.ValueWriter().WriteRecordDictionaryAsync(propertyName, values, context.Peek<ITreasurer>());

    private static ValueTrinketJsonWriter ValueWriter(this IJsonWriter writer) => new(writer);
    
    /// <summary>
    /// The shared empty environment ends the sequence at once, without touching its names.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, Value>> EnumerateNamedValues(IEnvironment<Value> values) {
        if (values is EmptyEnvironment<Value>) {
            yield break;
        }

        HashSet<string> written = new();
        foreach (var name in values.KnownNames()) {
            // Only the first occurrence of a name is written, so the JSON object gets no duplicate
            // keys.
            if (!written.Add(name)) {
                continue;
            }

            // A name listed as known but with no bound value is left out of the output.
            if (values.Get(name).TryGetValue(out var value)) {
                yield return new(name, value);
            }
        }
    }
}
