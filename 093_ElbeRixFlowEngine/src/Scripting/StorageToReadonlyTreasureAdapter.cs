/*
 * Exposes a read-only treasurer as a storage reader, turning each storage entry id into a treasure
 * with the writable adapter's GUID conversion.
 */
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting;

public class StorageToReadonlyTreasureAdapter : IStorageReader
{
    private readonly IReadonlyTreasurer _treasurer;

    public StorageToReadonlyTreasureAdapter(IReadonlyTreasurer treasurer)
    {
        _treasurer = treasurer;
    }

    // We do not need write methods for readonly archives
    public Task<Stream> Read(StorageEntryId id) => _treasurer.OpenTreasure(StorageToTreasureAdapter.ToTreasure(id));
}
