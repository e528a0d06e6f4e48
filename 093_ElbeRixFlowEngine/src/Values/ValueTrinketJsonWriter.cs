/*
 * Converts engine values into the JSON "trinket" shape, an object tagged with a "$t" type name, by
 * acting as a top-down visitor, where each value's Accept call dispatches to the Visit overload
 * for its kind. The public Write methods emit a property name and then one value, dictionary,
 * record or record list. The async variants first materialize values through ValueMaterializer
 * over a StorageToTreasureAdapter, because the visitor rejects in-memory binaries and lazy
 * sequences. All output goes through one writer, so callers must be positioned inside an open JSON
 * object.
 */
using System.Globalization;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Values;

/// <summary>
/// Emits UI-facing <c>RecordTrinket</c> / <c>BinaryStreamTrinket</c> JSON with the same shape as
/// <see cref="ValueToTrinketConverter"/>, but only around existing values — no C# <see cref="Trinket"/> tree.
/// </summary>
public sealed class ValueTrinketJsonWriter : ITopDownValueVisitor<Unit>
{
    /// <summary>
    /// Both fields come from the same writer: _writer supplies the helper property writes and
    /// _tokens the raw tokens, so both interleave into one output.
    /// </summary>
    private readonly IJsonWriter _writer;
    private readonly IJsonTokenWriter _tokens;

    public ValueTrinketJsonWriter(IJsonWriter writer)
    {
        _writer = writer;
        _tokens = writer.Tokens;
    }

    /// <summary>
    /// A null value becomes a plain JSON null, not a NullTrinket object.
    /// </summary>
    public void Write(string name, Value value)
    {
        _tokens.WritePropertyName(name);
        WriteValue(value);
    }

    public void WriteValue(Value value) => WriteValueCore(value);

    /// <summary>
    /// Materializing first turns binaries and lazy sequences into forms the synchronous visitor
    /// accepts. A null value skips materialization and is written as JSON null.
    /// </summary>
    public async ValueTask WriteAsync(string name, Value value, ITreasurer treasurer)
    {
        var storage = new StorageToTreasureAdapter(treasurer);
        var materialized = value is null
            ? null
            : await MaterializeValue(value, storage);
        Write(name, materialized);
    }

    /// <summary>
    /// Values are materialized one at a time, in enumeration order. The full list is built before
    /// any token is written, so a failed materialization leaves the output untouched.
    /// </summary>
    public async ValueTask WriteDictionaryAsync(string name, IEnumerable<KeyValuePair<string, Value>> values, ITreasurer treasurer)
    {
        var storage = new StorageToTreasureAdapter(treasurer);
        var materialized = new List<KeyValuePair<string, Value>>();
        foreach (var (key, value) in values)
            materialized.Add(new(key, await MaterializeValue(value, storage)));
        WriteDictionary(name, materialized);
    }

    /// <summary>
    /// Only records are materialized. Any other value is passed through unchanged, and WriteRecord
    /// writes it as null anyway.
    /// </summary>
    public async ValueTask WriteRecordAsync(string name, Value value, ITreasurer treasurer)
    {
        var storage = new StorageToTreasureAdapter(treasurer);
        var materialized = value is not null && value.IsRecord(out _)
            ? await MaterializeValue(value, storage)
            : value;
        WriteRecord(name, materialized);
    }

    /// <summary>
    /// A null collection writes "name": null. Non-record elements are dropped here, just as
    /// WriteRecords would skip them.
    /// </summary>
    public async ValueTask WriteRecordsAsync(string name, IEnumerable<Value> values, ITreasurer treasurer)
    {
        if (values is null)
        {
            WriteRecords(name, null);
            return;
        }

        var storage = new StorageToTreasureAdapter(treasurer);
        var materialized = new List<Value>();
        foreach (var value in values)
        {
            if (value.IsRecord(out _))
                materialized.Add(await MaterializeValue(value, storage));
        }

        WriteRecords(name, materialized);
    }

    /// <summary>
    /// Every key is kept. Non-record values stay as they are and come out as null in
    /// WriteRecordDictionary.
    /// </summary>
    public async ValueTask WriteRecordDictionaryAsync(string name, IEnumerable<KeyValuePair<string, Value>> values, ITreasurer treasurer)
    {
        var storage = new StorageToTreasureAdapter(treasurer);
        var materialized = new List<KeyValuePair<string, Value>>();
        foreach (var (key, value) in values)
        {
            var current = value.IsRecord(out _)
                ? await MaterializeValue(value, storage)
                : value;
            materialized.Add(new(key, current));
        }

        WriteRecordDictionary(name, materialized);
    }

    public void WriteDictionary(string name, IEnumerable<KeyValuePair<string, Value>> values)
    {
        _tokens.WritePropertyName(name);
        _tokens.WriteStartObject();
        foreach (var (key, value) in values)
        {
            _tokens.WritePropertyName(key);
            WriteValueCore(value);
        }

        _tokens.WriteEndObject();
    }

    /// <summary>
    /// Unlike Visit for a record, this writes no "$t" field, only {"trinkets": {...}}, or null when
    /// the value is not a record.
    /// </summary>
    public void WriteRecord(string name, Value value)
    {
        _tokens.WritePropertyName(name);
        WriteRecordValue(value);
    }

    public void WriteRecords(string name, IEnumerable<Value>? values)
    {
        _tokens.WritePropertyName(name);
        if (values is null)
        {
            _tokens.WriteNull();
            return;
        }

        _tokens.WriteStartArray();
        foreach (var value in values)
        {
            // Non-records are skipped, so the array can be shorter than the input, for example
            // three values with one string give two objects.
            if (!value.IsRecord(out var record))
                continue;

            _tokens.WriteStartObject();
            WriteRecordProperty(record);
            _tokens.WriteEndObject();
        }

        _tokens.WriteEndArray();
    }

    public void WriteRecordDictionary(string name, IEnumerable<KeyValuePair<string, Value>> values)
    {
        _tokens.WritePropertyName(name);
        _tokens.WriteStartObject();
        foreach (var (key, value) in values)
        {
            _tokens.WritePropertyName(key);
            WriteRecordValue(value);
        }

        _tokens.WriteEndObject();
    }

    /// <summary>
    /// Writes {"$t":"NullTrinket"}, which differs from the bare JSON null written for a missing
    /// Value.
    /// </summary>
    public Unit VisitNull()
    {
        _tokens.WriteStartObject();
        WriteTypeField("NullTrinket");
        _tokens.WriteEndObject();
        return Unit.Instance;
    }

    public Unit Visit(decimal numeric)
    {
        // The number is written as an invariant-culture string, so 1.5m becomes "1.5" rather than
        // a JSON number, and no comma decimal separator can appear.
        WriteSimple("NumericTrinket", "value", numeric.ToString(CultureInfo.InvariantCulture));
        return Unit.Instance;
    }

    public Unit Visit(string text)
    {
        // Text is stored under "v", while the other simple trinkets use "value".
        WriteSimple("StringTrinket", "v", text);
        return Unit.Instance;
    }

    public Unit Visit(bool boolean)
    {
        // Booleans are encoded as the strings "1" and "0".
        WriteSimple("BooleanTrinket", "value", boolean ? "1" : "0");
        return Unit.Instance;
    }

    public Unit Visit(DateTimeOffset dateTime)
    {
        // Uses the invariant culture's default DateTimeOffset pattern, which includes the offset.
        WriteSimple("DateTimeTrinket", "value", dateTime.ToString(CultureInfo.InvariantCulture));
        return Unit.Instance;
    }

    public Unit Visit(byte[] bytes)
    {
        // An in-memory byte array has no storage identity to reference. The async Write methods
        // materialize it first.
        throw new InvalidOperationException(
            "ValueTrinketJsonWriter received an in-memory binary. Materialize the value before writing.");
    }

    public Unit Visit(IStorageReader storageReader, StorageEntryId entryId, int length)
    {
        // The entry id must parse as a GUID, otherwise a FormatException is raised. Re-formatting
        // yields the hyphenated lowercase form.
        WriteTreasure(Guid.Parse(entryId.Value).ToString());
        return Unit.Instance;
    }

    public Unit Visit(IReadOnlyDictionary<string, Value> @record)
    {
        // Produces {"$t":"RecordTrinket","trinkets":{...}}.
        _tokens.WriteStartObject();
        WriteTypeField("RecordTrinket");
        WriteRecordProperty(@record);
        _tokens.WriteEndObject();
        return Unit.Instance;
    }

    public Unit Visit(IAsyncEnumerable<Value> sequence, Tau elementType)
    {
        // A lazy sequence cannot be enumerated from this synchronous visitor.
        throw new InvalidOperationException(
            "ValueTrinketJsonWriter received a lazy sequence. Materialize the value before writing.");
    }

    public Unit Visit(IReadOnlyList<Value> sequence, Tau elementType)
    {
        // Elements are written into the "e" array, and the element type name follows after the
        // array closes.
        WriteSequenceStart();
        for (var index = 0; index < sequence.Count; index++)
            WriteValueCore(sequence[index]);
        WriteSequenceEnd(elementType);
        return Unit.Instance;
    }

    public Unit Visit(IFunctionImplementation function)
    {
        throw new NotSupportedException("Unable to convert values with the type function");
    }

    /// <summary>
    /// A null Value is caught here because there is nothing to call Accept on.
    /// </summary>
    private void WriteValueCore(Value? value)
    {
        if (value is null)
        {
            _tokens.WriteNull();
            return;
        }

        value.Accept(this);
    }

    private static async ValueTask<Value> MaterializeValue(Value value, global::Engine.Scripting2.Runtime.IStorage storage)
        => await ValueMaterializer.Materialize(value, storage, storage);

    /// <summary>
    /// Shape: {"$t": typeName, propertyName: value}, with the value always a JSON string.
    /// </summary>
    private void WriteSimple(string typeName, string propertyName, string value)
    {
        _tokens.WriteStartObject();
        WriteTypeField(typeName);
        _writer.WriteStringProperty(propertyName, value);
        _tokens.WriteEndObject();
    }

    private void WriteRecordProperty(IReadOnlyDictionary<string, Value> record)
    {
        // Fields are written under "trinkets" in the dictionary's enumeration order, and each
        // field is a full trinket.
        _tokens.WritePropertyName("trinkets");
        _tokens.WriteStartObject();
        foreach (var (key, value) in record)
        {
            _tokens.WritePropertyName(key);
            WriteValueCore(value);
        }

        _tokens.WriteEndObject();
    }

    private void WriteRecordValue(Value? value)
    {
        // A null value or a non-record becomes JSON null.
        if (value is null || !value.IsRecord(out var record))
        {
            _tokens.WriteNull();
            return;
        }

        _tokens.WriteStartObject();
        WriteRecordProperty(record);
        _tokens.WriteEndObject();
    }

    private void WriteTreasure(string identity)
    {
        // Shape: {"$t":"BinaryStreamTrinket","treasure":{"$t":"Treasure","identity":id}}.
        _tokens.WriteStartObject();
        WriteTypeField("BinaryStreamTrinket");
        _tokens.WritePropertyName("treasure");
        _tokens.WriteStartObject();
        WriteTypeField("Treasure");
        _writer.WriteStringProperty("identity", identity);
        _tokens.WriteEndObject();
        _tokens.WriteEndObject();
    }

    private void WriteSequenceStart()
    {
        // Opens the object and the "e" array, which WriteSequenceEnd must close after the elements
        // are written.
        _tokens.WriteStartObject();
        WriteTypeField("SequenceTrinket");
        _writer.WriteVersionTag(2);
        _tokens.WritePropertyName("e");
        _tokens.WriteStartArray();
    }

    private void WriteSequenceEnd(Tau elementType)
    {
        _tokens.WriteEndArray();
        _writer.WriteStringProperty("t", elementType.Name);
        _tokens.WriteEndObject();
    }

    private void WriteTypeField(string typeName)
    {
        // "$t" is written first in every trinket object as its type discriminator.
        _writer.WriteStringProperty("$t", typeName);
    }
}
