/*
 * Stores serialized executions as strings in a file store under generated names. WriteExecution
 * returns the new name, and callers keep it to pass later to ReadExecution or DeleteExecution.
 */
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Vault
{
    public class ExecutionVault
    {
        public ExecutionVault(IFileStore fileStore)
        {
            FileStore = fileStore;
        }

        private IFileStore FileStore { get; }

        public void DeleteExecution(string fileName)
        {
            FileStore.DeleteFile(fileName);
        }

        /// <summary>
        /// Yields null instead of reading when no file of that name exists.
        /// </summary>
        public async ValueTask<string> ReadExecution(string fileName)
            => FileStore.FileExists(fileName)
                            ? await FileStore.ReadAsString(fileName)
                            : null;

        public async ValueTask<string> WriteExecution(string serializedExecution)
        {
            // A fresh GUID for each write gives every execution its own file name, so writing the
            // same text twice still produces two separate files.
            var fileName = Guid.NewGuid().ToShortGuid();
            await FileStore.WriteAsString(fileName, serializedExecution);
            return fileName;
        }
    }
}
