/*
 * Implements the store interfaces on the local file system under a fixed root directory, with
 * optional subPath folders below it. Every path is built by CreatePath from Root, and deletes,
 * root creation and writes run through retry helpers that repeat a failing action up to ten times
 * with 50 ms pauses before rethrowing. SectorStoreFactory hands out child stores rooted in
 * subfolders and refuses paths that resolve outside the root. With deferred creation the root
 * folder is made only on the first write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    [Serializable]
    public class FileStore : ISectorStore, IVaultStore, IFileStore
    {
        /// <summary>
        /// Passed on to child stores so they share the same folder creation policy.
        /// </summary>
        private readonly bool _deferDirectoryCreation;
        private string Root { get; }

        /// <summary>
        /// Only names are returned, and both listings are empty while the root folder does not
        /// exist.
        /// </summary>
        public IEnumerable<string> Files => RootFiles().Select(System.IO.Path.GetFileName);

        public IEnumerable<string> Directories => RootSubDirectories().Select(System.IO.Path.GetFileName);

        public FileStore(string rootPath) : this(rootPath, false) { }

        public FileStore(string rootPath, bool deferDirectoryCreation)
        {
            if (string.IsNullOrWhiteSpace(rootPath))
            {
                throw new ArgumentException("rootPath must have a value when initiating a FileStore");
            }

            Root = rootPath;

            _deferDirectoryCreation = deferDirectoryCreation;

            if (!deferDirectoryCreation)
            {
                EnsureRootExists();
            }
        }

        /// <summary>
        /// A missing file is not an error; only failures of the delete itself are retried.
        /// </summary>
        public void DeleteFile(string filename, string subPath = "")
        {
            TryAndRetry(x =>
            {
                if (File.Exists(x))
                {
                    File.Delete(x);
                }
            }, CreatePath(filename, subPath));
        }

        public void DeleteSubPath(string id)
        {
            // This resolves to Root\id.
            DeleteDirectory(CreatePath(id, string.Empty));
        }

        public void DeleteRoot()
        {
            DeleteDirectory(Root);
        }

        public bool FileExists(string filename, string subPath = "")
        {
            return File.Exists(CreatePath(filename, subPath));
        }

        /// <summary>
        /// Returns Root combined with id without checking that anything exists there.
        /// </summary>
        public string Path(string id)
        {
            return CreatePath(id, string.Empty);
        }

        /// <summary>
        /// FileShare.Read lets other readers open the same file while this stream is open but
        /// blocks writers.
        /// </summary>
        public Stream ReadFile(string filename, string subPath = "")
        {
            return File.Open(CreatePath(filename, subPath), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Both names resolve directly under Root; File.Move throws if the source is missing or the
        /// target already exists.
        /// </summary>
        public void RenameFile(string fileName, string newFileName)
        {
            File.Move(CreatePath(fileName, ""), CreatePath(newFileName, ""));
        }

        public ISectorStore SectorStoreFactory(string path)
        {
            // Path.Combine would discard Root for a rooted argument, so such paths are rejected
            // first.
            if (System.IO.Path.IsPathRooted(path))
            {
                throw new ArgumentException("A sub path cannot include a root");
            }

            var fullPath = CreatePath(path, "");
            var separators = new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            // Both sides are normalised to one trailing separator: with Root C:\data, path "a"
            // gives C:\data\a\ which passes, while "..\other" gives C:\other\ and throws.
            var fullRoot = System.IO.Path.GetFullPath(Root).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
            if (!(System.IO.Path.GetFullPath(fullPath).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar).StartsWith(fullRoot))
            {
                throw new System.InvalidOperationException("Invalid file path.");
            }

            // The child can be the root itself when path is ".", because C:\data\ still starts
            // with C:\data\.
            return new FileStore(fullPath, _deferDirectoryCreation);
        }

        public ValueTask WriteFile(string filename, Func<Stream, ValueTask> writer, string subPath = "")
        {
            // Each attempt recreates the root and subPath folders and calls writer again on a
            // freshly truncated file, so writer must be able to run more than once; the lambda
            // ignores the 0 argument.
            return TryAndRetryAsync(async _ =>
            {
                EnsureRootExists();

                if (!string.IsNullOrEmpty(subPath))
                {
                    EnsureSubPath(subPath);
                }

                using (var stream = File.Create(CreatePath(filename, subPath)))
                {
                    await writer(stream);
                }
            }, 0);
        }

        private string CreatePath(string filename, string subPath)
        {
            return string.IsNullOrEmpty(subPath)
                ? System.IO.Path.Combine(Root, filename)
                : System.IO.Path.Combine(Root, subPath, filename);
        }

        private void DeleteDirectory(string path)
        {
            TryAndRetry(x =>
            {
                if (System.IO.Directory.Exists(x))
                {
                    System.IO.Directory.Delete(x, true);
                }
            }, path);
        }

        private void EnsureRootExists()
        {
            TryAndRetry(_ =>
            {
                if (!System.IO.Directory.Exists(Root))
                {
                    System.IO.Directory.CreateDirectory(Root);
                }

            }, 0);
        }

        /// <summary>
        /// Not retried on its own; a failure here counts as a failed attempt of the enclosing
        /// WriteFile.
        /// </summary>
        private void EnsureSubPath(string subPath)
        {
            var path = System.IO.Path.Combine(Root, subPath);

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }

        private IEnumerable<string> RootFiles()
        {
            return System.IO.Directory.Exists(Root)
                ? System.IO.Directory.GetFiles(Root)
                : Enumerable.Empty<string>();
        }

        private IEnumerable<string> RootSubDirectories()
        {
            return System.IO.Directory.Exists(Root)
                ? System.IO.Directory.GetDirectories(Root)
                : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Setting retried to 10 ends the loop after a success; the tenth failure rethrows the
        /// original exception, so the worst case waits nine times 50 ms, 450 ms in all.
        /// </summary>
        private void TryAndRetry<T>(Action<T> action, T arg)
        {
            var retried = 0;

            while (retried < 10)
            {
                try
                {
                    action(arg);
                    retried = 10;
                }
                catch
                {
                    retried = retried + 1;
                    if (retried >= 10)
                    {
                        throw;
                    }
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Same attempt counting as TryAndRetry, but waits with Task.Delay so no thread is blocked
        /// between attempts.
        /// </summary>
        private async ValueTask TryAndRetryAsync<T>(Func<T, Task> func, T arg)
        {
            var retried = 0;

            while (retried < 10)
            {
                try
                {
                    await func(arg);
                    retried = 10;
                }
                catch
                {
                    retried = retried + 1;
                    if (retried >= 10)
                    {
                        throw;
                    }
                    await Task.Delay(50);
                }
            }
        }
    }
}
