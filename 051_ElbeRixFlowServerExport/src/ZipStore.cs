using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.DotNet.Storage;

namespace ElbeRix.Flow.Server.Export
{
    /// <summary>
    /// A vault store rooted at a folder inside a zip archive. Entry names use '/', and names
    /// written with '\' by older archives are read the same way.
    /// </summary>
    public class ZipStore : IVaultStore
    {
        private readonly ZipArchive zip;
        private readonly string root;

        public ZipStore(ZipArchive zip, string root)
        {
            this.zip = zip;
            this.root = Normalize(root).TrimEnd('/');
        }

        /// <summary>
        /// Names of the entries directly under the root.
        /// </summary>
        public IEnumerable<string> Files => RelativeNames().Where(n => !n.Contains('/'));

        /// <summary>
        /// Names of the first-level folders under the root that hold entries.
        /// </summary>
        public IEnumerable<string> Directories => RelativeNames().Where(n => n.Contains('/')).Select(n => n.Substring(0, n.IndexOf('/'))).Distinct();

        public void DeleteFile(string filename, string subPath = "")
        {
            Find(filename, subPath)?.Delete();
        }

        public bool FileExists(string filename, string subPath = "")
        {
            return Find(filename, subPath) != null;
        }

        /// <summary>
        /// Returns null when the archive has no such entry.
        /// </summary>
        public Stream ReadFile(string filename, string subPath = "")
        {
            return Find(filename, subPath)?.Open();
        }

        public async ValueTask WriteFile(string filename, Func<Stream, ValueTask> writer, string subPath = "")
        {
            using (var stream = zip.CreateEntry(EntryName(filename, subPath), CompressionLevel.Fastest).Open())
            {
                await writer(stream);
            }
        }

        private ZipArchiveEntry Find(string filename, string subPath)
        {
            var name = EntryName(filename, subPath);
            return zip.Entries.FirstOrDefault(e => Normalize(e.FullName) == name);
        }

        private IEnumerable<string> RelativeNames()
        {
            return zip.Entries
                .Select(e => Normalize(e.FullName))
                .Where(n => n.StartsWith(root + "/") && !n.EndsWith("/"))
                .Select(n => n.Substring(root.Length + 1));
        }

        private string EntryName(string filename, string subPath)
        {
            return Normalize(string.IsNullOrEmpty(subPath) ? Path.Combine(root, filename) : Path.Combine(root, subPath, filename));
        }

        private static string Normalize(string name)
        {
            return name.Replace('\\', '/');
        }
    }
}
