/*
 * Provides helpers on script `Value`s: coercion wrappers, reshaping a record to a set of field
 * names, index lookups on sequences and a text fallback. The sequence helpers index a materialized
 * sequence directly and otherwise stream an unmaterialized one asynchronously, counting positions
 * as they go. `FindBinaries` converts the storage entry ids that `BinaryFinder` reports into
 * treasures.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using System.Linq;

namespace ElbeRix.Flow.Engine.Extensions;

public static class ValueExtensions
{
    
    public static bool CoerceToText(this Value value, out string? text) => Coerce.AsText(value, out text);
    public static bool CoerceToBoolean(this Value value, out bool boolean) => Coerce.AsBoolean(value, out boolean);
    public static bool CoerceToDateTime(this Value value, out DateTimeOffset dateTime) => Coerce.AsDateTime(value, out dateTime);
    
    /// <summary>
    /// Example: a record {a:1, b:2} with fields [b, c] gives {b:2, c:null}; field a is dropped.
    /// Fields [a, b] in that exact order return the original value unchanged.
    /// </summary>
    public static Value CreateRecord(this Value value, IReadOnlyCollection<string> fields)
    {
        if (fields.Count == 0)
        {
            return ValueFactory.Instance.Null();
        }
        
        if (!value.IsRecord(out var recordDictionary))
        {
            return ValueFactory.Instance.Null();
        }
        
        // Record field orders are stable, so this is a valid fast path
        if (recordDictionary.Keys.SequenceEqual(fields))
        {
            return value;
        }
        
        // Fallback to allocating a new record with values from the old record matched by names.
        var newRecord = new Dictionary<string, Value>(fields.Count);

        // The new record takes its field order from `fields`, not from the source record.
        foreach (var field in fields)
        {
            if (recordDictionary.TryGetValue(field, out var currentValue))
            {
                newRecord[field] = currentValue;
            }
            else
            {
                newRecord[field] = ValueFactory.Instance.Null();
            }
        }
        
        return ValueFactory.Instance.Record(newRecord);
    }

    /// <summary>
    /// Indices outside the sequence are ignored rather than reported.
    /// </summary>
    public static async ValueTask<Value> GetValuesByIndicesFromSequence(this Value value, ISet<int> indices)
    {
        if (indices.Count == 0 || !value.IsSequence())
        {
            return ValueFactory.Instance.Sequence([]);
        }
        
        var values = new List<Value>(indices.Count);
        
        if (value.IsMaterializedSequence(out var materializedValues))
        {
            // Results follow the enumeration order of the set. The streamed branch instead gives
            // them in sequence order and walks the whole sequence.
            foreach (var index in indices)
            {
                if (index >= 0 && index < materializedValues.Count)
                {
                    values.Add(materializedValues[index]);
                }
            }
        }
        else if (value.IsSequence(out var sequence))
        {
            var sequenceIndex = 0;
            // Example: indices {0, 2} on the stream [x, y, z] yield [x, z]. Iteration does not
            // stop after the last requested index.
            await foreach (var item in sequence)
            {
                if (indices.Contains(sequenceIndex))
                {
                    values.Add(item);
                }
                
                sequenceIndex += 1;
            }
        }

        return ValueFactory.Instance.Sequence(values);
    }
    
    /// <summary>
    /// Returns `Null` for a null or negative index, for a non-sequence, and for an index past the
    /// end.
    /// </summary>
    public static async ValueTask<Value> GetValueByIndexFromSequence(this Value value, int? index)
    {
        if (index is null or < 0 || !value.IsSequence())
        {
            return ValueFactory.Instance.Null();
        }
        
        var sequenceIndex = 0;
        if (value.IsMaterializedSequence(out var materializedValues))
        {
            return materializedValues.Count > index.Value
                ? materializedValues[index.Value]
                : ValueFactory.Instance.Null();
        }
        
        if (value.IsSequence(out var sequence))
        {
            // Iteration stops at the first match, so only the prefix up to the index is pulled
            // from the stream.
            await foreach (var item in sequence)
            {
                if (sequenceIndex == index)
                {
                    return item;
                }
                
                sequenceIndex += 1;
            }
        }

        return ValueFactory.Instance.Null();
    }
    
    public static async ValueTask<string> ForceAsText(this Value value)
    {
        var str = await value.ToPrintedExpression(36);
        // When no printed expression is produced, the method returns an empty string instead of
        // failing.
        return str.Otherwise(string.Empty);
    }

    public static  IAsyncEnumerable<Treasure> FindBinaries(this Value value) =>
        BinaryFinder
            .FindAllStorageEntryIds(value)
            .Select(v => StorageToTreasureAdapter.ToTreasure(v));
}
