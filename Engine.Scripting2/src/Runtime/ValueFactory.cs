using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// Makes script values. Records keep the order of the given members.
/// </summary>
public sealed class ValueFactory
{
    private ValueFactory() { }

    public static ValueFactory Instance { get; } = new();

    public Value Null() => NullValue.Instance;

    /// <summary>
    /// A null text gives the null value.
    /// </summary>
    public Value Text(string text) => text is null ? NullValue.Instance : new TextValue(text);

    public Value Number(decimal number) => new NumberValue(number);

    public Value Boolean(bool boolean) => boolean ? BooleanValue.True : BooleanValue.False;

    public Value DateTime(DateTimeOffset dateTime) => new DateTimeValue(dateTime);

    public Value Record(IReadOnlyDictionary<string, Value> members) => new RecordValue(members);

    public Value Sequence(IReadOnlyList<Value> items) => new ListValue(items);

    /// <summary>
    /// A sequence whose items are produced as it is read.
    /// </summary>
    public Value Sequence(IAsyncEnumerable<Value> items, Tau elementType) => new StreamValue(items, elementType);

    public Value Binary(byte[] bytes) => new BytesValue(bytes);

    /// <summary>
    /// A binary kept in a storage entry of the given length in bytes.
    /// </summary>
    public Value Binary(IStorageReader reader, StorageEntryId id, int length) => new StoredBinaryValue(reader, id, length);

    internal Value Function(IFunctionImplementation function) => new FunctionValue(function);
}
