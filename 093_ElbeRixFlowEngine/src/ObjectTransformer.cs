/*
 * Turns a parsed JSON tree into scripting runtime values by recursing through arrays and objects,
 * with ConvertJsonElement as the entry point each nested element goes back through. Strings are
 * tried as exact timestamps before falling back to text. Objects are checked for an index-keyed
 * byte shape before becoming records.
 */
using System.Globalization;
using System.Text.Json;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine;

/// <summary>
/// Converts JSON values into <see cref="Value"/> instances of the scripting runtime.
/// Numbers become decimals and strings in ISO 8601 date format become date-time values.
/// </summary>
public static class ObjectTransformer
{
    /// <summary>
    /// Both patterns are tried under the invariant culture and must match the whole string. The F
    /// specifiers allow up to seven fractional-second digits.
    /// </summary>
    private static readonly string[] DateFormats =
    [
        "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFZ",
        "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK",
    ];

    /// <summary>
    /// Converts a <see cref="JsonElement"/> into a <see cref="Value"/>.
    /// </summary>
    public static Value ConvertJsonElement(JsonElement element)
    {
        return element.ValueKind switch
        {
            JsonValueKind.String => TryParseDateTimeOffset(element.GetString()) is { } dto ? ValueFactory.Instance.DateTime(dto) : ValueFactory.Instance.Text(element.GetString() ?? String.Empty),
            JsonValueKind.Number => ValueFactory.Instance.Number(element.GetDecimal()),
            JsonValueKind.True => ValueFactory.Instance.Boolean(element.GetBoolean()),
            JsonValueKind.False => ValueFactory.Instance.Boolean(element.GetBoolean()),
            JsonValueKind.Array => ValueFactory.Instance.Sequence(ConvertJsonArray(element)),
            JsonValueKind.Object => ConvertObject(element),
            JsonValueKind.Null => ValueFactory.Instance.Null(),

            _ => throw new ArgumentException(
                $"Unsupported JSON value kind: {element.ValueKind}")
        };
    }

    private static DateTimeOffset? TryParseDateTimeOffset(string? text)
    {
        if (text != null &&
            DateTimeOffset.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
        {
            return parsed;
        }

        return null;
    }

    private static Value ConvertObject(JsonElement element)
    {
        // Binary data may arrive as an object whose keys are the zero-based indexes
        // (e.g. {"0":72,"1":101,...}). Detect that shape and rebuild a typed value:
        // an index set 0..N-1 with all-byte values is a binary.
        var properties = element.EnumerateObject().ToList();
        // Allocated up front but used only if both checks pass. For {"0":72,"1":101} the names
        // match their positions and each value fits a byte, giving the binary 72, 101.
        // {"1":5,"0":6} fails on order and {"0":300} fails the byte check, so both become records.
        var bytes = new byte[properties.Count];
        // An empty object starts as not indexed, so {} becomes an empty record rather than an
        // empty binary.
        var isIndexedSequence = properties.Count > 0;
        for (var i = 0; i < properties.Count; i++)
        {
            if (!int.TryParse(properties[i].Name, out var index) || index != i)
            {
                isIndexedSequence = false;
                break;
            }
        }

        if (isIndexedSequence)
        {
            for (var i = 0; i < properties.Count; i++)
            {
                // TryGetByte rejects negatives, values above 255 and fractions, so only whole
                // numbers from 0 to 255 qualify.
                if (properties[i].Value.ValueKind != JsonValueKind.Number ||
                    !properties[i].Value.TryGetByte(out var b))
                {
                    isIndexedSequence = false;
                    break;
                }

                bytes[i] = b;
            }

            if (isIndexedSequence)
            {
                return ValueFactory.Instance.Binary(bytes);
            }
        }

        return ValueFactory.Instance.Record(ConvertJsonObject(element));
    }

    private static List<Value> ConvertJsonArray(JsonElement array)
    {
        var values = new List<Value>();

        foreach (var item in array.EnumerateArray())
        {
            values.Add(ConvertJsonElement(item));
        }

        return values;
    }

    private static Dictionary<string, Value> ConvertJsonObject(JsonElement element)
    {
        var memory = new Dictionary<string, Value>();

        foreach (var item in element.EnumerateObject())
        {
            // Assigning through the indexer means a repeated property name keeps its last value
            // instead of throwing.
            memory[item.Name] = ConvertJsonElement(item.Value);
        }

        return memory;
    }
}
