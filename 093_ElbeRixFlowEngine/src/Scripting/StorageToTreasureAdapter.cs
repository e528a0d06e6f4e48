/*
 * Bridges the scripting storage interface to a treasurer: each write goes to a treasure named by a
 * new GUID, and its entry id is that GUID's text, parsed back when reading.
 */
using Client.Glossary;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Buffers;

namespace ElbeRix.Flow.Engine.Scripting;

public class StorageToTreasureAdapter : IStorage
{
    private readonly ITreasurer _treasurer;

    public StorageToTreasureAdapter(ITreasurer treasurer)
    {
        _treasurer = treasurer;
    }

    public async Task<StorageWriteReceipt> Write(Action<Stream> writer)
    {
        TreasureId treasureId = new TreasureId(Guid.NewGuid());
        // The callback runs the caller's writer synchronously and only then returns a completed
        // task.
        await _treasurer.SaveTreasure(stream =>
        {
            writer(stream);
            return ValueTask.CompletedTask;
        }, treasureId);

        return new StorageWriteReceipt(
            Id: new StorageEntryId(treasureId.Value.ToString()),
            BytesWritten: 0
        );
    }

    public Task<Stream> Read(StorageEntryId id) => _treasurer.OpenTreasure(ToTreasure(id));

    public static Treasure ToTreasure(StorageEntryId id) => new(ToTreasureId(id));

    /// <summary>
    /// An id whose text is not a GUID makes Guid.Parse throw a FormatException.
    /// </summary>
    public static TreasureId ToTreasureId(StorageEntryId id) => new(Guid.Parse(id.Value));

    public static StorageEntryId ToStorageEntryId(Treasure treasure) => new(treasure.Identity.Value.ToString());
}
