using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// A script value: null, number, text, boolean, date-time, binary, record, sequence or function.
/// Values are made by <see cref="ValueFactory"/> and never change.
/// </summary>
public abstract class Value
{
    private protected Value() { }

    public abstract T Accept<T>(ITopDownValueVisitor<T> visitor);

    internal abstract Tau Type { get; }

    /// <summary>
    /// The kind of value in words, for messages.
    /// </summary>
    internal string Kind => this switch
    {
        BytesValue or StoredBinaryValue => "binary",
        RecordValue => "record",
        ListValue or StreamValue => "sequence",
        FunctionValue => "function",
        _ => Type.Name
    };

    public bool IsNull() => this is NullValue;

    public bool IsNumber(out decimal number)
    {
        number = this is NumberValue n ? n.Number : 0;
        return this is NumberValue;
    }

    public bool IsText(out string text)
    {
        text = (this as TextValue)?.Text;
        return text is not null;
    }

    public bool IsBoolean(out bool boolean)
    {
        boolean = this is BooleanValue { Boolean: true };
        return this is BooleanValue;
    }

    public bool IsBinary(out Binary binary)
    {
        binary = this switch
        {
            BytesValue b => new Binary(b.Bytes),
            StoredBinaryValue s => new Binary(s.Reader, s.Id, s.Length),
            _ => null
        };
        return binary is not null;
    }

    public bool IsRecord(out IReadOnlyDictionary<string, Value> record)
    {
        record = (this as RecordValue)?.Members;
        return record is not null;
    }

    public bool IsSequence() => this is ListValue or StreamValue;

    /// <summary>
    /// Sequences held in memory are handed out as async sequences too.
    /// </summary>
    public bool IsSequence(out IAsyncEnumerable<Value> sequence)
    {
        sequence = this switch
        {
            ListValue l => ValueSequences.ToAsync(l.Items),
            StreamValue s => s.Items,
            _ => null
        };
        return sequence is not null;
    }

    public bool IsMaterializedSequence(out IReadOnlyList<Value> sequence)
    {
        sequence = (this as ListValue)?.Items;
        return sequence is not null;
    }

    public ValueTask<Tau> ToType() => new(Type);

    /// <summary>
    /// The value written as a script expression, broken over lines where a line would exceed
    /// width characters. Empty for values that have no script form: functions and binaries.
    /// </summary>
    public ValueTask<Maybe<string>> ToPrintedExpression(int width) => ValuePrinter.Print(this, width);

    /// <summary>
    /// A record's members as an environment; any other value gives an empty one. With a prefix,
    /// each member is named <c>prefix.member</c>.
    /// </summary>
    public IEnvironment<Value> ToEnvironment(ref Maybe<string> prefix)
    {
        if (!IsRecord(out var record))
            return EmptyEnvironment<Value>.Instance;
        if (!prefix.TryGetValue(out var p))
            return new DictionaryEnvironment<Value>(record, false);

        return new DictionaryEnvironment<Value>(record.ToDictionary(m => $"{p}.{m.Key}", m => m.Value));
    }
}

public static class ValuePatterns
{
    /// <summary>
    /// Like <see cref="Value.IsRecord(out IReadOnlyDictionary{string, Value})"/>, but leaves
    /// record unchanged when the value is not a record.
    /// </summary>
    public static bool IsRecord(this Value value, ref IReadOnlyDictionary<string, Value> record)
    {
        if (!value.IsRecord(out var found))
            return false;
        record = found;
        return true;
    }

    /// <summary>
    /// Like <see cref="Value.IsSequence(out IAsyncEnumerable{Value})"/>, but leaves sequence
    /// unchanged when the value is not a sequence.
    /// </summary>
    public static bool IsSequence(this Value value, ref IAsyncEnumerable<Value> sequence)
    {
        if (!value.IsSequence(out var found))
            return false;
        sequence = found;
        return true;
    }
}
