/*
 * Adapts an ISectorStore into IPersistentStorage, mapping entries to files and subsectors to
 * subdirectories. When constructed with shouldUseLock, reads, writes, renames and deletes pass
 * through one SemaphoreSlim so only one of them runs at a time on this instance; existence checks,
 * listings and Subsector bypass it. Each subsector gets a new instance with its own semaphore.
 */
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    [Serializable]
    public class PersistentStorage : IPersistentStorage
    {
        private ISectorStore _store;
        private bool _shouldUseLock;

        public IEnumerable<string> Entries => _store.Files;

        public IEnumerable<string> SubsectorsIds => _store.Directories;

        public bool CanGetDiskPaths => true;

        [NonSerialized]
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public PersistentStorage(ISectorStore store, bool shouldUseLock = false)
        {
            _store = store;
            _shouldUseLock = shouldUseLock;
        }

        public bool ContainsEntry(string id)
        {
            return _store.FileExists(id);
        }

        /// <summary>
        /// The lock covers only opening the stream; reading from it afterwards happens outside the
        /// lock.
        /// </summary>
        public ValueTask<Stream> ReadEntry(string id)
        {
            return UseLockAsync(() => new ValueTask<Stream>(_store.ReadFile(id)));
        }

        public async ValueTask WriteEntry(string id, Func<Stream, ValueTask> writer)
        {
            await UseLockAsync(() => _store.WriteFile(id, writer));
        }

        public ValueTask RenameEntry(string id, string newId)
        {
            return UseLockAsync(
                () =>
                {
                    _store.RenameFile(id, newId);
                    return new ValueTask();
                });
        }

        public ValueTask DeleteEntry(string id)
        {
            return UseLockAsync(
                () =>
                {
                    _store.DeleteFile(id);
                    return new ValueTask();
                });
        }

        public ValueTask DeleteSubsector(string id)
        {
            return UseLockAsync(
                () =>
                {
                    _store.DeleteSubPath(id);
                    return new ValueTask();
                });
        }

        public ValueTask DeleteAll()
        {
            return UseLockAsync(
                () =>
                {
                    _store.DeleteRoot();
                    return new ValueTask();
                });
        }

        /// <summary>
        /// Created with the default shouldUseLock of false, so the child does not serialize its
        /// operations even when this instance does.
        /// </summary>
        public IPersistentStorage Subsector(string id)
        {
            return new PersistentStorage(_store.SectorStoreFactory(id));
        }

        public bool ContainsSubsector(string id)
        {
            // Compares against the directory names the store lists, so only its immediate children
            // count.
            return _store.Directories.Contains(id);
        }

        public IDiskPath GetDiskPath(string id, bool createDirectory)
        {
            return new FileDiskPath(_store.Path(id));
        }

        /// <summary>
        /// Release sits in finally so a throwing func still frees the lock for the next caller.
        /// </summary>
        private async ValueTask UseLockAsync(Func<ValueTask> func)
        {
            if (_shouldUseLock)
            {
                try
                {
                    await semaphore.WaitAsync();
                    await func();
                }
                finally
                {
                    semaphore.Release();
                }
            }
            else
            {
                await func();
            }
        }

        /// <summary>
        /// Passes the func's result back so ReadEntry can return its stream through the lock.
        /// </summary>
        private async ValueTask<T> UseLockAsync<T>(Func<ValueTask<T>> func)
        {
            if (!_shouldUseLock)
            {
                return await func();
            }

            try
            {
                await semaphore.WaitAsync();
                return await func();
            }
            finally
            {
                semaphore.Release();
            }

        }
    }
    
}
