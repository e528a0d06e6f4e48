namespace Engine.Scripting2.Runtime;

/// <summary>
/// The content of a binary value: bytes in memory or an entry in a storage.
/// </summary>
public sealed class Binary
{
    private readonly byte[] _bytes;
    private readonly IStorageReader _reader;
    private readonly StorageEntryId _id;

    internal Binary(byte[] bytes)
    {
        _bytes = bytes;
        Length = bytes.Length;
    }

    internal Binary(IStorageReader reader, StorageEntryId id, int length)
    {
        _reader = reader;
        _id = id;
        Length = length;
    }

    /// <summary>
    /// The size in bytes as known to the value; 0 where the storage did not report it.
    /// </summary>
    public int Length { get; }

    public Task<Stream> OpenRead() => _bytes is not null
        ? Task.FromResult<Stream>(new MemoryStream(_bytes, writable: false))
        : _reader.Read(_id);
}
