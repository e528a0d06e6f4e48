/*
 * Binds a storage to one entry id so callers can check for and open that single entry without
 * passing the id; both calls forward directly to the storage.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    internal class PersistentStorageEntryReader : IPersistentStorageEntryReader
    {
        public PersistentStorageEntryReader(IPersistentStorage storage, string id)
        {
            Storage = storage;
            Id = id;
        }

        public IPersistentStorage Storage { get; }
        public string Id { get; }

        public bool Exists()
        {
            return Storage.ContainsEntry(Id);
        }

        public ValueTask<Stream> Read()
        {
            // With InMemoryStorage, a missing id throws here instead of returning null.
            return Storage.ReadEntry(Id);
        }
    }
}
