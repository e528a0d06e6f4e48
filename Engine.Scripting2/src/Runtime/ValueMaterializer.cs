namespace Engine.Scripting2.Runtime;

/// <summary>
/// Turns a value into one that can be kept: binaries held in memory are written to storage and
/// sequences still to be produced are read into memory, all the way down.
/// </summary>
public static class ValueMaterializer
{
    /// <summary>
    /// Written binaries are read back through <paramref name="reader"/>. A value with nothing to
    /// turn is returned as it is.
    /// </summary>
    public static async ValueTask<Value> Materialize(Value value, IStorageReader reader, IStorage storage)
    {
        switch (value)
        {
            case BytesValue b:
            {
                var receipt = await storage.Write(stream => stream.Write(b.Bytes));
                return new StoredBinaryValue(reader, receipt.Id, b.Bytes.Length);
            }
            case RecordValue r:
            {
                var members = new Dictionary<string, Value>(r.Members.Count);
                var changed = false;
                foreach (var (key, member) in r.Members)
                {
                    members[key] = await Materialize(member, reader, storage);
                    changed |= !ReferenceEquals(members[key], member);
                }

                return changed ? new RecordValue(members) : value;
            }
            case ListValue l:
            {
                var items = new List<Value>(l.Items.Count);
                foreach (var item in l.Items)
                    items.Add(await Materialize(item, reader, storage));
                return items.Zip(l.Items).All(p => ReferenceEquals(p.First, p.Second)) ? value : new ListValue(items, l.ElementType);
            }
            case StreamValue s:
            {
                var items = new List<Value>();
                await foreach (var item in s.Items)
                    items.Add(await Materialize(item, reader, storage));
                return new ListValue(items, s.ElementType);
            }
            default:
                return value;
        }
    }

    /// <summary>
    /// Like <see cref="Materialize"/>, but a failure gives an empty Maybe instead of an
    /// exception. Cancellation is still thrown.
    /// </summary>
    public static async ValueTask<Maybe<Value>> TryMaterialize(Value value, IStorageReader reader, IStorage storage)
    {
        try
        {
            return await Materialize(value, reader, storage);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            return Maybe.None;
        }
    }
}
