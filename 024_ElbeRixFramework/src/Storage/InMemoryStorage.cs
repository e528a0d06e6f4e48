/*
 * Holds a tree of storages entirely in memory: each instance keeps entries as byte arrays in a
 * concurrent dictionary keyed by id, and its subsectors as child InMemoryStorage instances in a
 * second dictionary. Writes run the caller's writer callback against a temporary MemoryStream and
 * store a copy of its bytes. Reads wrap the stored bytes in a new MemoryStream. Disk paths are not
 * supported.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    public class InMemoryStorage : IPersistentStorage
    {
        public class Entry
        {
            public string Id { get; set; }
            public byte[] Data { get; set; }
        }

        private readonly ConcurrentDictionary<string, Entry> entries = new ConcurrentDictionary<string, Entry>();
        private readonly ConcurrentDictionary<string, InMemoryStorage> sectors =
            new ConcurrentDictionary<string, InMemoryStorage>();

        public bool ContainsEntry(string id)
        {
            return entries.ContainsKey(id);
        }

        public bool ContainsSubsector(string id)
        {
            return sectors.ContainsKey(id);
        }

        public ValueTask<Stream> ReadEntry(string id)
        {
            // The dictionary indexer throws KeyNotFoundException when the id is absent, so check
            // ContainsEntry first.
            var entry = entries[id];
            var stream = new MemoryStream(entry.Data);
            return new ValueTask<Stream>(stream);
        }

        public async ValueTask WriteEntry(string id, Func<Stream, ValueTask> writer)
        {
            // The old entry is removed before the writer runs, so the id is absent while the await
            // is pending. If the writer throws, the old data is gone and nothing is stored.
            if (ContainsEntry(id))
                entries.TryRemove(id, out var _);

            using (var ms = new MemoryStream())
            {
                await writer(ms);
                // If another entry with this id was added during the await, TryAdd returns false
                // and this data is not stored.
                entries.TryAdd(id, new Entry { Id = id, Data = ms.ToArray() });
            }
        }

        public ValueTask DeleteEntry(string id)
        {
            if (entries.ContainsKey(id))
                entries.TryRemove(id, out var _);
            return new ValueTask();
        }

        /// <summary>
        /// Removing a subsector drops its whole subtree; an absent id is a no-op.
        /// </summary>
        public ValueTask DeleteSubsector(string id)
        {
            if (sectors.ContainsKey(id))
                sectors.TryRemove(id, out var _);
            return new ValueTask();
        }

        public ValueTask DeleteAll()
        {
            entries.Clear();
            sectors.Clear();
            return new ValueTask();
        }

        public IPersistentStorage Subsector(string id)
        {
            // A subsector is created on its first request, and later calls return that same
            // instance, so its contents persist between calls.
            if (!sectors.ContainsKey(id))
                sectors[id] = new InMemoryStorage();
            return sectors[id];
        }

        public ValueTask RenameEntry(string id, string newId)
        {
            // Throws when the id is absent or newId is already taken (as File.Move does), keeping
            // both entries.
            var entry = entries[id];
            if (!entries.TryAdd(newId, entry))
                throw new ArgumentException($"An entry {newId} already exists.", nameof(newId));
            // The same Entry object is held under both keys until the old key is removed on the
            // next line.
            entry.Id = newId;
            entries.TryRemove(id, out var _);
            return new ValueTask();
        }

        public IDiskPath GetDiskPath(string id, bool createDirectory)
        {
            // This always throws, and CanGetDiskPaths returns false so callers can test for
            // support first.
            throw new NotSupportedException();
        }

        public IEnumerable<string> Entries
        {
            get { return entries.Keys; }
        }

        public IEnumerable<string> SubsectorsIds
        {
            get { return sectors.Keys; }
        }

        public bool CanGetDiskPaths
        {
            get { return false; }
        }
    }
}
