/*
 * Keeps flow server objects and distributed versions as stream files in one file store, telling
 * them apart by a name suffix. A data identifier maps to the identifier plus '.fso', and a GUID
 * maps to its short form plus '.dv'. Every public method builds the name through one of the two
 * helpers at the end, so reads, writes, existence checks and deletes on the same key all reach the
 * same file. Writes hand the store a callback that fills the stream.
 */
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Util;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Vault
{
    public class FlowServerObjectVault
    {
        public FlowServerObjectVault(IFileStore fileStore)
        {
            FileStore = fileStore;
        }

        private IFileStore FileStore { get; }

        public bool ContainsObject(string dataIdentifier)
            => FileStore.FileExists(GetFlowServerObjectDataFilePath(dataIdentifier));

        public void DeleteObject(string dataIdentifier)
        {
            var fileName = GetFlowServerObjectDataFilePath(dataIdentifier);
            // The existence check turns deleting an absent object into a no-op.
            if (FileStore.FileExists(fileName))
                FileStore.DeleteFile(fileName);
        }

        public Stream ReadDistributedVersion(Guid id)
        {
            var name = GetDistributedVersionPath(id);
            return FileStore.FileExists(name) ? FileStore.ReadFile(name) : null;
        }

        public Stream ReadObject(string dataIdentifier)
        {
            var filePath = GetFlowServerObjectDataFilePath(dataIdentifier);
            return FileStore.ReadFile(filePath);
        }

        public ValueTask WriteDistributedVersion(Guid id, Func<Stream, ValueTask> writer)
        {
            var name = GetDistributedVersionPath(id);
            return FileStore.WriteFile(name, writer);
        }

        public ValueTask WriteObject(string dataIdentifier, Func<Stream, ValueTask> writer)
        {
            var filePath = GetFlowServerObjectDataFilePath(dataIdentifier);
            return FileStore.WriteFile(filePath, writer);
        }

        private string GetDistributedVersionPath(Guid distributedVersionIdentifier)
             => distributedVersionIdentifier.ToShortGuid() + ".dv";

        private string GetFlowServerObjectDataFilePath(string dataIdentifier)
            => dataIdentifier + ".fso";
    }
}
