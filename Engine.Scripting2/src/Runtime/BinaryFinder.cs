namespace Engine.Scripting2.Runtime;

public static class BinaryFinder
{
    /// <summary>
    /// The storage entries of all stored binaries in the value, found depth first. Binaries held in
    /// memory have no entry and are passed over; sequences still to be produced are read.
    /// </summary>
    public static async IAsyncEnumerable<StorageEntryId> FindAllStorageEntryIds(Value value)
    {
        if (value is StoredBinaryValue stored)
        {
            yield return stored.Id;
        }
        else if (value is RecordValue record)
        {
            foreach (var member in record.Members.Values)
            {
                await foreach (var id in FindAllStorageEntryIds(member))
                    yield return id;
            }
        }
        else if (value.IsSequence(out var sequence))
        {
            await foreach (var item in sequence)
            {
                await foreach (var id in FindAllStorageEntryIds(item))
                    yield return id;
            }
        }
    }
}
