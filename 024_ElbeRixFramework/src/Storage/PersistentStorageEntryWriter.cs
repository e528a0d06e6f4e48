/*
 * Binds a storage to one entry id, forwarding Write and Clear to that storage's WriteEntry and
 * DeleteEntry for the id.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    internal class PersistentStorageEntryWriter : IPersistentStorageEntryWriter
    {
        private readonly IPersistentStorage _storage;
        private readonly string _id;

        public PersistentStorageEntryWriter(IPersistentStorage storage, string id)
        {
            _storage = storage;
            _id = id;
        }

        /// <summary>
        /// Clear deletes the entry rather than writing empty data, so with InMemoryStorage a later
        /// Exists check returns false.
        /// </summary>
        public ValueTask Clear()
        {
            return _storage.DeleteEntry(_id);
        }

        public ValueTask Write(Func<Stream, ValueTask> writer)
        {
            return _storage.WriteEntry(_id, writer);
        }
    }
}
