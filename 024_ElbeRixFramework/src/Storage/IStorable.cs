/*
 * Objects implement PostRemoval to run asynchronous work against the given persistent storage.
 */
namespace ElbeRix.Framework.Storage;

public interface IStorable
{
    ValueTask PostRemoval(IPersistentStorage storage);
}
