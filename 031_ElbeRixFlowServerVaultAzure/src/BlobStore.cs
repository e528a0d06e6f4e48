/*
 * Stores files as blobs in an Azure Storage container, addressed by a root of the form container
 * or container/sub/path. The constructor splits that root into a container name and an optional
 * blob prefix. Every file operation then joins a file name with that prefix into a blob name
 * through BlobPath and InitBlob. WriteFile compresses data before upload and ReadFile decompresses
 * after download, so files written here are meant to be read back through ReadFile. Each storage
 * call builds a fresh client and creates the container if it is missing.
 */
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage.Blob;
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Vault.Azure
{
    public class BlobStore : ISectorStore, IVaultStore, IFileStore
    {

        private string AccountKey { get; }
        private string AccountName { get; }
        private string Root { get; }
        private string RootSubPath { get; }
        /// <summary>
        /// Normalized root with container and prefix together; Path and SectorStoreFactory build
        /// child paths from it.
        /// </summary>
        private string FullPath { get; }
        /// <summary>
        /// True when the normalized root holds a slash; then the file operations use RootSubPath in
        /// place of the caller's subPath argument.
        /// </summary>
        private bool isSub { get; }


        public IEnumerable<string> Files { get { return GetRootFiles(); } }

        public IEnumerable<string> Directories { get { return GetRootSubDirectories(); } }

        public BlobStore(string root, string accountName, string accountKey)
        {
            if (string.IsNullOrWhiteSpace(root))
            {
                throw new ArgumentException("rootPath must have a value when initiating a FileStore");
            }
            // Lowercasing applies to the whole root, and backslashes become the blob delimiter, so
            // "Workflows\Run1\" becomes "workflows/run1/".
            this.Root = root.ToLower().Replace("\\", "/");

            // Only one trailing slash is removed, which leaves "workflows/run1" as FullPath.
            if (this.Root.EndsWith("/"))
            {
                this.Root = this.Root.Substring(0, this.Root.Length - 1);
            }
            this.FullPath = this.Root;

            this.isSub = this.Root.Contains("/");

            this.RootSubPath = "";

            if (this.isSub == true)
            {
                // Everything before the first slash is the container and the rest is the prefix,
                // so "workflows/run1/a" gives Root "workflows" and RootSubPath "run1/a".
                this.Root = this.Root.Substring(0, this.Root.IndexOf("/"));
                this.RootSubPath = this.FullPath.Substring(this.FullPath.IndexOf("/") + 1);
            }

            // Validation runs on the container part only, after the split.
            NameValidator.ValidateContainerName(this.Root);
            this.AccountName = accountName;
            this.AccountKey = accountKey;

        }
        #region Implemented Functions
        public void DeleteFile(string filename, string subPath = "")
        {
            if (this.isSub == true)
            {
                subPath = this.RootSubPath;
            }
            this.InitBlob(filename, subPath).DeleteIfExists();
        }

        public void DeleteRoot()
        {
            // Without a prefix the whole container is listed flat and its blobs are deleted, but
            // the container itself remains.
            if (!this.isSub)
            {
                this.DeleteAllBlobs(this.InitContainer().ListBlobs(null, true));
            }
            else
            {
                this.DeleteSubPath(this.RootSubPath);
            }
        }

        public void DeleteSubPath(string id)
        {
            // A flat listing gives the blobs of deeper folders too, so they are deleted as well.
            this.DeleteAllBlobs(this.InitDirectory(id).ListBlobs(true));
        }

        public bool FileExists(string filename, string subPath = "")
        {
            if (this.isSub == true)
            {
                subPath = this.RootSubPath;
            }
            return this.InitBlob(filename, subPath).Exists();
        }

        public string Path(string id)
        {
            return this.BlobPath(id, this.FullPath);
        }

        public Stream ReadFile(string filename, string subPath = "")
        {
            if (this.isSub)
            {
                subPath = this.RootSubPath;
            }

            // The blob is opened for reading and its stream is passed to StreamCompressor, undoing
            // the compression that WriteFile applies.
            return StreamCompressor.Decompress(this.InitBlob(filename, subPath).OpenRead());
        }

        public void RenameFile(string filename, string newName)
        {
            // Uses RootSubPath rather than a caller's sub path; when the target name already
            // exists, nothing is copied or deleted.
            var name = this.InitBlob(newName, this.RootSubPath);

            if (!name.Exists())
            {
                var oldName = this.InitBlob(filename, this.RootSubPath);
                using (MemoryStream newStream = new MemoryStream())
                {
                    // The whole blob is buffered in memory and its stored, still compressed bytes
                    // are copied as they are; the seek rewinds the buffer so the upload starts at
                    // its first byte.
                    oldName.DownloadToStream(newStream);
                    newStream.Seek(0, SeekOrigin.Begin);

                    name.UploadFromStream(newStream);

                    // The source is deleted only after the upload returns, so a failed upload
                    // leaves it in place.
                    oldName.Delete();
                }
            }
        }

        public ISectorStore SectorStoreFactory(string path)
        {
            // The child root is FullPath joined with path, so a store over "workflows/run1" given
            // "step" gets Root "workflows" and RootSubPath "run1/step", lowercased by the
            // constructor.
            return new BlobStore(this.BlobPath(path, this.FullPath), this.AccountName, this.AccountKey);
        }

        #endregion

        private string BlobPath(string filename, string subPath)
        {
            // Path.Combine can produce backslashes on Windows, which become slashes here; an empty
            // subPath yields the bare file name.
            return System.IO.Path.Combine(subPath, filename).Replace("\\", "/");
        }



        private void DeleteAllBlobs(IEnumerable<IListBlobItem> blobs)
        {
            foreach (var item in blobs)
            {
                if (item.GetType() == typeof(CloudBlob) || item.GetType().BaseType == typeof(CloudBlob))
                {
                    ((CloudBlockBlob)item).DeleteIfExists();
                }
            }
        }

        private IEnumerable<IListBlobItem> DirectoryBlobItems(string path)
        {
            // An empty path lists the top level of the container; a non-flat listing returns blobs
            // and virtual directories one level deep only.
            if (path != string.Empty)
            {
                return this.InitContainer().GetDirectoryReference(path).ListBlobs(false);
            }
            else
            {
                return this.InitContainer().ListBlobs(null, false);
            }
        }

        private IEnumerable<string> GetRootFiles()
        {
            List<string> files = new List<string>();
            foreach (var item in this.DirectoryBlobItems(this.RootSubPath))
            {
                if (item.GetType() == typeof(CloudBlockBlob) || item.GetType().BaseType == typeof(CloudBlob))
                {
                    // Name is the full blob name, prefix included, not just the file's own name.
                    files.Add(((CloudBlockBlob)item).Name);
                }
            }
            return files;
        }

        private IEnumerable<string> GetRootSubDirectories()
        {
            List<string> subDirectories = new List<string>();
            foreach (var item in this.DirectoryBlobItems(this.RootSubPath))
            {
                if (item.GetType() == typeof(CloudBlobDirectory) || item.GetType().BaseType == typeof(CloudBlobDirectory))
                {
                    subDirectories.Add(((CloudBlobDirectory)item).Prefix);
                }
            }
            return subDirectories;
        }

        private CloudBlockBlob InitBlob(string fileName, string subPath)
        {
            return this.InitContainer().GetBlockBlobReference(this.BlobPath(fileName, subPath));
        }

        /// <summary>
        /// Names the environment setting that points the store at another blob endpoint, such as a
        /// local emulator (http://127.0.0.1:10000/devstoreaccount1).
        /// </summary>
        public const string BlobEndpointSetting = "VaultBlobEndpoint";

        private CloudBlobContainer InitContainer()
        {
            // Builds a new client on every call and uses the account's HTTPS endpoints unless
            // VaultBlobEndpoint names another one.
            var credentials = new StorageCredentials(this.AccountName, this.AccountKey);
            // The setting is read on every call, so a change affects later operations of existing
            // stores.
            var endpoint = Environment.GetEnvironmentVariable(BlobEndpointSetting);
            var account = string.IsNullOrEmpty(endpoint)
                ? new CloudStorageAccount(credentials, true)
                : new CloudStorageAccount(credentials, new Uri(endpoint), null, null, null);
            CloudBlobContainer Container = account.CreateCloudBlobClient().GetContainerReference(this.Root);
            // Even reads and existence checks create the container when it does not exist.
            Container.CreateIfNotExists();

            return Container;
        }

        private CloudBlobDirectory InitDirectory(string path)
        {
            return this.InitContainer().GetDirectoryReference(path);
        }

        public async ValueTask WriteFile(string filename, Func<Stream, ValueTask> writer, string subPath = "")
        {
            // The caller's writer runs inside Compress before any storage access; the compressed
            // stream is then uploaded and disposed in the finally block even if the upload throws.
            var file = await StreamCompressor.Compress(writer);
            try
            {
                if (this.isSub == true)
                {
                    subPath = this.RootSubPath;
                }
                this.InitBlob(filename, subPath).UploadFromStream(file);
            }
            finally
            {
                file?.Dispose();
            }
        }
    }
}
