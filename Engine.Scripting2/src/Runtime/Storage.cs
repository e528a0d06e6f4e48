namespace Engine.Scripting2.Runtime;

/// <summary>
/// Names one entry of a binary storage.
/// </summary>
public readonly record struct StorageEntryId(string Value);

public sealed record StorageWriteReceipt(StorageEntryId Id, long BytesWritten);

/// <summary>
/// Where stored binary values are read from.
/// </summary>
public interface IStorageReader
{
    Task<Stream> Read(StorageEntryId id);
}

/// <summary>
/// A binary storage that can also take new entries; each write makes a new entry.
/// </summary>
public interface IStorage : IStorageReader
{
    Task<StorageWriteReceipt> Write(Action<Stream> writer);
}
