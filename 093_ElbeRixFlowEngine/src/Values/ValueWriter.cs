/*
 * Serializes values into a compact binary stream, where each value starts with a one-byte tag
 * followed by BinaryWriter primitives. Records and sequences are framed by start and end tags and
 * recurse through Accept, so nested values appear inline in depth-first order. Binary content is
 * never written inline: in-memory bytes are saved through the treasurer and, like already-stored
 * entries, recorded as a treasure identity plus a length.
 */
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Runtime.Data;
using Client.Glossary;

namespace ElbeRix.Flow.Engine.Values;

public sealed class ValueWriter(ITreasurer treasurer, BinaryWriter writer) : ITopDownValueVisitor<ValueTask>, IAsyncDisposable
{
    private readonly ITreasurer _treasurer = treasurer;
    private readonly BinaryWriter _writer = writer;

    /// <summary>
    /// Passing leaveOpen: true means disposing this writer leaves the caller's stream open, and
    /// strings are encoded as UTF-8.
    /// </summary>
    public ValueWriter(ITreasurer treasurer, Stream stream) : this(treasurer, new BinaryWriter(stream, System.Text.Encoding.UTF8, leaveOpen: true)) { }

    public ValueTask VisitNull()
    {
        // Null is the bare tag 0, with no payload.
        _writer.Write((byte)0);
        return ValueTask.CompletedTask;
    }

    public ValueTask Visit(decimal numeric)
    {
        _writer.Write((byte)1);
        _writer.Write(numeric);
        return ValueTask.CompletedTask;
    }

    public ValueTask Visit(string text)
    {
        _writer.Write((byte)2);
        // BinaryWriter writes the string with a length prefix ahead of its UTF-8 bytes.
        _writer.Write(text);
        return ValueTask.CompletedTask;
    }

    public ValueTask Visit(bool boolean)
    {
        _writer.Write((byte)3);
        _writer.Write(boolean);
        return ValueTask.CompletedTask;
    }

    public ValueTask Visit(DateTimeOffset dateTime)
    {
        _writer.Write((byte)4);
        // Writes the clock-time ticks and then the offset ticks, and a reader needs both to
        // rebuild the value.
        _writer.Write(dateTime.Ticks);
        _writer.Write(dateTime.Offset.Ticks);
        return ValueTask.CompletedTask;
    }

    public async ValueTask Visit(byte[] bytes)
    {
        // The save completes before the tag is written, so a failed save writes nothing for this
        // value. The output uses the same tag-10 layout as stored entries.
        var treasure = await _treasurer.SaveTreasure(async w => await w.WriteAsync(bytes));
        _writer.Write((byte)10);
        _writer.Write(treasure.Identity.Value.ToString());
        _writer.Write(bytes.Length);
    }

    public ValueTask Visit(IStorageReader storageReader, StorageEntryId entryId, int length)
    {
        // The entry id must parse as a GUID. Wrapping it in a Treasure yields the same identity
        // text as saved bytes.
        var treasure = new Treasure(new TreasureId(Guid.Parse(entryId.Value)));
        _writer.Write((byte)10);
        _writer.Write(treasure.Identity.Value.ToString());
        _writer.Write(length);

        return ValueTask.CompletedTask;
    }

    public async ValueTask Visit(IReadOnlyDictionary<string, Value> @record)
    {
        // Record framing is 5, then for each field 6 plus key plus value, then 7. An empty record
        // is just 5 followed by 7.
        _writer.Write((byte)5);

        foreach (var kv in @record)
        {
            _writer.Write((byte)6);
            _writer.Write(kv.Key);
            await kv.Value.Accept(this);
        }
        _writer.Write((byte)7);
    }

    public async ValueTask Visit(IAsyncEnumerable<Value> sequence, Tau elementType)
    {
        _writer.Write((byte)8);
        _writer.Write(elementType.Name);

        var enumerator = sequence.GetAsyncEnumerator();
        // The await using disposes the enumerator even if visiting an element throws.
        await using var _1 = enumerator as IAsyncDisposable;

        while (await enumerator.MoveNextAsync())
        {
            var v = enumerator.Current;
            await v.Accept(this);
        }
        _writer.Write((byte)9);
    }

    public async ValueTask Visit(IReadOnlyList<Value> sequence, Tau elementType)
    {
        // Lists use the same 8 and 9 framing as async sequences, so the stream does not tell them
        // apart.
        _writer.Write((byte)8);
        _writer.Write(elementType.Name);

        for (var index = 0; index < sequence.Count; index++)
        {
            var v = sequence[index];
            await v.Accept(this);
        }
        _writer.Write((byte)9);
    }

    public ValueTask Visit(IFunctionImplementation function)
    {
        throw new NotSupportedException("Cannot handle function implementations");
    }

    public async ValueTask DisposeAsync()
    {
        // Flushes and disposes the BinaryWriter. The underlying stream stays open only when this
        // writer was built through the Stream constructor.
        await _writer.DisposeAsync();
    }
}
