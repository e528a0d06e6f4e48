/*
 * Each instance maps ids to paths under its root with Path.Combine. A subsector is just another
 * instance rooted at a child folder. Every operation runs synchronously and hands back an already
 * completed ValueTask.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    /// <summary>
    /// Entries as files and subsectors as folders under a root folder on the disk.
    /// </summary>
    public class IOFilePersistentStorage : IPersistentStorage
    {
        private readonly string _root;

        private IOFilePersistentStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        public static IOFilePersistentStorage Create(string root) => new IOFilePersistentStorage(root);

        private string PathOf(string id) => Path.Combine(_root, id);

        /// <summary>
        /// Entries and subsectors are listed by bare file and folder names, the same ids the other
        /// members take.
        /// </summary>
        public IEnumerable<string> Entries => Directory.GetFiles(_root).Select(Path.GetFileName);

        public IEnumerable<string> SubsectorsIds => Directory.GetDirectories(_root).Select(Path.GetFileName);

        public bool CanGetDiskPaths => true;

        public bool ContainsEntry(string id) => File.Exists(PathOf(id));

        public bool ContainsSubsector(string id) => Directory.Exists(PathOf(id));

        public Stream ReadEntrySync(string id) => File.OpenRead(PathOf(id));

        public ValueTask<Stream> ReadEntry(string id) => new ValueTask<Stream>(ReadEntrySync(id));

        public async ValueTask WriteEntry(string id, Func<Stream, ValueTask> writer)
        {
            // File.Create truncates an existing entry. The stream is disposed only after the
            // writer's task completes.
            using (var stream = File.Create(PathOf(id)))
            {
                await writer(stream);
            }
        }

        public ValueTask RenameEntry(string id, string newId)
        {
            // File.Move throws if id is missing or an entry named newId already exists.
            File.Move(PathOf(id), PathOf(newId));
            return new ValueTask();
        }

        public ValueTask DeleteEntry(string id)
        {
            // File.Delete does not throw when the entry is missing.
            File.Delete(PathOf(id));
            return new ValueTask();
        }

        public ValueTask DeleteSubsector(string id)
        {
            // The existence check is needed because Directory.Delete throws for a missing folder.
            if (ContainsSubsector(id))
            {
                Directory.Delete(PathOf(id), true);
            }

            return new ValueTask();
        }

        public ValueTask DeleteAll()
        {
            Directory.Delete(_root, true);
            // The root is recreated after the recursive delete, so the instance stays usable.
            Directory.CreateDirectory(_root);
            return new ValueTask();
        }

        /// <summary>
        /// Constructing the instance creates the folder, so merely asking for a subsector makes it
        /// exist on disk.
        /// </summary>
        public IPersistentStorage Subsector(string id) => new IOFilePersistentStorage(PathOf(id));

        public IDiskPath GetDiskPath(string id, bool createDirectory)
        {
            if (createDirectory)
            {
                // Only the root is created, not any folder for id; the returned path may name a
                // file that does not exist yet.
                Directory.CreateDirectory(_root);
            }

            return new FilePath(PathOf(id));
        }

        private sealed class FilePath : IDiskPath
        {
            private readonly string _path;

            public FilePath(string path)
            {
                _path = path;
            }

            public ValueTask<string> GetPath() => new ValueTask<string>(_path);

            /// <summary>
            /// Disposing does nothing; the file at the path is left in place.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
