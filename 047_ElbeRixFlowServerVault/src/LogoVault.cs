/*
 * Reads and writes logo files by exactly the given name in the store, with no suffix or folder
 * added. Read returns null when the file is absent, and writes pass the store a callback that
 * fills the stream.
 */
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Vault
{
    public class LogoVault
    {
        public LogoVault(IFileStore fileStore)
        {
            FileStore = fileStore;
        }

        public IFileStore FileStore { get; }

        public Stream Read(string fileName)
        {
            return FileStore.FileExists(fileName)
                         ? FileStore.ReadFile(fileName)
                         : null;
        }

        public ValueTask Write(string fileName, Func<Stream, ValueTask> writer)
            => FileStore.WriteFile(fileName, writer);
    }
}
