/*
 * Keeps files as byte arrays and subdirectories as nested instances entirely in memory,
 * implementing the same store interfaces as FileStore. Files written with a subPath are stored in
 * this instance's own dictionary under the combined path key, while a nested instance is only
 * registered under the subPath name so Directories can list it. Reads return fresh MemoryStreams
 * over the stored bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    public class FakeFileStore : ISectorStore, IVaultStore, IFileStore
    {
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, FakeFileStore> directories = new Dictionary<string, FakeFileStore>();

        /// <summary>
        /// Keys containing a backslash are omitted, so entries stored under a subPath joined with a
        /// backslash separator do not appear among the root files.
        /// </summary>
        public IEnumerable<string> Files => files.Keys.Where(itm => !itm.Contains(@"\"));

        public IEnumerable<string> Directories => directories.Keys;

        public void DeleteFile(string filename, string subPath = "")
        {
            files.Remove(CreatePath(filename, subPath));
        }

        public void DeleteRoot()
        {
            files.Clear();
            directories.Clear();
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when id was never registered.
        /// </summary>
        public void DeleteSubPath(string id)
        {
            directories[id].DeleteRoot();
            directories.Remove(id);
        }

        public bool FileExists(string filename, string subPath = "")
        {
            return files.ContainsKey(CreatePath(filename, subPath));
        }

        /// <summary>
        /// Returns id unchanged, since no root folder exists to prepend in memory.
        /// </summary>
        public string Path(string id)
        {
            return id;
        }

        public Stream ReadFile(string filename, string subPath = "")
        {
            return new MemoryStream(files[CreatePath(filename, subPath)]);
        }

        /// <summary>
        /// Names are used as raw keys with no subPath; Add throws if newName already exists, and a
        /// missing filename is ignored.
        /// </summary>
        public void RenameFile(string filename, string newName)
        {
            if (files.ContainsKey(filename))
            {
                files.Add(newName, files[filename]);
                files.Remove(filename);
            }
        }

        /// <summary>
        /// Add throws ArgumentException when the same path is registered twice.
        /// </summary>
        public ISectorStore SectorStoreFactory(string path)
        {
            var newFileStore = new FakeFileStore();
            directories.Add(path, newFileStore);
            return newFileStore;
        }

        public async ValueTask WriteFile(string filename, Func<Stream, ValueTask> writer, string subPath = "")
        {
            var stream = new MemoryStream();
            await writer(stream);
            // MemoryStream.ToArray still works if the writer closed the stream, so the captured
            // bytes survive its disposal.
            files[CreatePath(filename, subPath)] = stream.ToArray();

            if (subPath != "" && !directories.ContainsKey(subPath))
            {
                directories.Add(subPath, new FakeFileStore());
            }
        }

        private string CreatePath(string filename, string subPath)
        {
            return (subPath == "") ? filename : System.IO.Path.Combine(subPath, filename);
        }
    }
}
