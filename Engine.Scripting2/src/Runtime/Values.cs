/*
 * Runtime values of scripts. Each sealed subclass of Value holds one kind of data, reports its
 * script type through Type, and passes its contents to the matching ITopDownValueVisitor method in
 * Accept. Binary data comes in two forms that both report Tau.Binary: bytes held in memory, and an
 * entry in storage read through a reader. Sequences also come in two forms: a list held in memory
 * and an asynchronous stream. ValueSequences turns a list into a stream and compares values.
 */
using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

internal sealed class NullValue : Value
{
    /// <summary>
    /// A shared instance, but AreEqual matches any two NullValue objects by type, so a separately
    /// built one still compares equal.
    /// </summary>
    public static NullValue Instance { get; } = new();

    internal override Tau Type => Tau.Null;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.VisitNull();
}

internal sealed class NumberValue(decimal number) : Value
{
    public decimal Number { get; } = number;

    internal override Tau Type => Tau.Number;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Number);
}

internal sealed class TextValue(string text) : Value
{
    public string Text { get; } = text;

    internal override Tau Type => Tau.Text;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Text);
}

internal sealed class BooleanValue(bool boolean) : Value
{
    /// <summary>
    /// Shared instances; AreEqual compares Boolean, so a new BooleanValue(true) still equals True.
    /// </summary>
    public static BooleanValue True { get; } = new(true);
    public static BooleanValue False { get; } = new(false);

    public bool Boolean { get; } = boolean;

    internal override Tau Type => Tau.Boolean;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Boolean);
}

internal sealed class DateTimeValue(DateTimeOffset dateTime) : Value
{
    public DateTimeOffset DateTime { get; } = dateTime;

    internal override Tau Type => Tau.DateTime;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(DateTime);
}

internal sealed class BytesValue(byte[] bytes) : Value
{
    public byte[] Bytes { get; } = bytes;

    internal override Tau Type => Tau.Binary;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Bytes);
}

internal sealed class StoredBinaryValue(IStorageReader reader, StorageEntryId id, int length) : Value
{
    public IStorageReader Reader { get; } = reader;
    public StorageEntryId Id { get; } = id;
    /// <summary>
    /// AreEqual compares stored binaries by Id alone; Reader and Length take no part.
    /// </summary>
    public int Length { get; } = length;

    internal override Tau Type => Tau.Binary;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Reader, Id, Length);
}

internal sealed class RecordValue(IReadOnlyDictionary<string, Value> members) : Value
{
    /// <summary>
    /// Built on first read and cached. Each member maps to its value's own type and none is
    /// optional, e.g. { a: 1 } gives { a: number }.
    /// </summary>
    private Tau _type;

    public IReadOnlyDictionary<string, Value> Members { get; } = members;

    internal override Tau Type => _type ??= Tau.Record(Members.ToDictionary(m => m.Key, m => m.Value.Type), false);

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Members);
}

/// <summary>
/// A sequence held in memory. Without a given element type, it is the union of the items' types.
/// </summary>
internal sealed class ListValue(IReadOnlyList<Value> items, Tau elementType = null) : Value
{
    private Tau _elementType = elementType;

    public IReadOnlyList<Value> Items { get; } = items;

    /// <summary>
    /// Computed once when no element type was given, e.g. items 1 and 'x' give number | text. An
    /// empty list gives nothing, since a union of no cases is Nothing.
    /// </summary>
    public Tau ElementType => _elementType ??= Tau.Union(Items.Select(i => i.Type).ToArray());

    internal override Tau Type => Tau.Sequence(ElementType);

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Items, ElementType);
}

internal sealed class StreamValue(IAsyncEnumerable<Value> items, Tau elementType) : Value
{
    public IAsyncEnumerable<Value> Items { get; } = items;
    /// <summary>
    /// A stream's element type must be given up front; unlike ListValue, nothing is derived from
    /// the items.
    /// </summary>
    public Tau ElementType { get; } = elementType;

    internal override Tau Type => Tau.Sequence(ElementType);

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Items, ElementType);
}

internal sealed class FunctionValue(IFunctionImplementation function) : Value
{
    public IFunctionImplementation Function { get; } = function;

    /// <summary>
    /// The value's type is whatever signature type the implementation reports.
    /// </summary>
    internal override Tau Type => Function.Type;

    public override T Accept<T>(ITopDownValueVisitor<T> visitor) => visitor.Visit(Function);
}

internal static class ValueSequences
{
    /// <summary>
    /// Yields the list's items in order without awaiting, so a list can be consumed where a stream
    /// is expected.
    /// </summary>
    public static async IAsyncEnumerable<Value> ToAsync(IReadOnlyList<Value> items)
    {
        foreach (var item in items)
            yield return item;
    }

    /// <summary>
    /// Structural equality; sequences read as they are produced compare by reference.
    /// </summary>
    public static bool AreEqual(Value a, Value b) => (a, b) switch
    {
        (NullValue, NullValue) => true,
        (NumberValue x, NumberValue y) => x.Number == y.Number,
        (TextValue x, TextValue y) => x.Text == y.Text,
        (BooleanValue x, BooleanValue y) => x.Boolean == y.Boolean,
        (DateTimeValue x, DateTimeValue y) => x.DateTime == y.DateTime,
        (BytesValue x, BytesValue y) => x.Bytes.AsSpan().SequenceEqual(y.Bytes),
        (StoredBinaryValue x, StoredBinaryValue y) => x.Id == y.Id,
        (RecordValue x, RecordValue y) => x.Members.Count == y.Members.Count
            && x.Members.All(m => y.Members.TryGetValue(m.Key, out var other) && AreEqual(m.Value, other)),
        (ListValue x, ListValue y) => x.Items.Count == y.Items.Count && x.Items.Zip(y.Items).All(p => AreEqual(p.First, p.Second)),
        _ => ReferenceEquals(a, b)
    };
}
