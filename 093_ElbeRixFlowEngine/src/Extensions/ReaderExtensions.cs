/*
 * Provides `IJsonReader` extensions that read one named JSON property as trinket-format values,
 * using the given packing context. Each method wraps the reader in a new `ValueTrinketJsonReader`
 * and passes the property name to the matching read call. The environment readers turn the
 * resulting dictionary into a `DictionaryEnvironment`.
 */
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Values;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Extensions;

public static class ReaderExtensions
{
    public static async ValueTask<IEnvironment<Value>> ReadEnvironmentFromTrinketFormat(
        this IJsonReader reader, 
        string propertyName,
        PackingContext context)
    {
        // An empty dictionary maps to the shared `EmptyEnvironment` instance rather than an empty
        // `DictionaryEnvironment`, so callers can compare against it cheaply.
        var arguments = await reader.ValueReader(context).ReadValueDictionary(propertyName);
        
        return arguments.Count > 0 
            ? new DictionaryEnvironment<Value>(arguments)
            : EmptyEnvironment<Value>.Instance;
    }
    
    public static async ValueTask<IEnvironment<Value>> ReadEnvironmentFromLegacyTrinketDictionaryFormat(
        this IJsonReader reader,
        string propertyName,
        PackingContext context)
    {
        var arguments = await reader.ValueReader(context).ReadLegacyValueDictionary(propertyName);
        // The property pattern is false for both a null and an empty legacy dictionary, so either
        // case gives the shared empty environment.
        return arguments is { Count: > 0 }
            ? new DictionaryEnvironment<Value>(arguments)
            : EmptyEnvironment<Value>.Instance;
    }
    
    public static ValueTask<Value> ReadValueFromTrinketFormat(this IJsonReader reader,
        string propertyName,
        PackingContext context)
        => reader.ValueReader(context).Read(propertyName);
    
    public static ValueTask<Value> ReadRecordFromTrinketFormat(this IJsonReader reader, 
        string propertyName, 
        PackingContext context)
        => reader.ValueReader(context).ReadRecord(propertyName);
    
    public static ValueTask<IReadOnlyList<Value>> ReadRecordsFromTrinketFormat(this IJsonReader reader,
        string propertyName,
        PackingContext context)
        => reader.ValueReader(context).ReadRecords(propertyName);
    
    
    public static ValueTask<Dictionary<string, Value>> ReadRecordDictionaryFromTrinketFormat(this IJsonReader reader,
        string propertyName,
        PackingContext context) 
        => reader.ValueReader(context).ReadRecordDictionary(propertyName);
    
    /// <summary>
    /// Reads the property as a table and returns it as a single `Value`.
    /// </summary>
    public static ValueTask<Value> ReadLegacyTableFromTrinketFormat(this IJsonReader reader,
        string propertyName,
        PackingContext context) 
        => reader.ValueReader(context).ReadTable(propertyName);

    /// <summary>
    /// A fresh reader wrapper is created for every call, so no state is carried between reads.
    /// </summary>
    private static ValueTrinketJsonReader ValueReader(this IJsonReader reader, PackingContext context) 
        => new (reader, context);
}
