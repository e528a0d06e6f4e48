/*
 * Keeps a workflow's data and its connector tasks as two fixed-name files, keyed by the short form
 * of the workflow GUID. Reads return null when the file is missing. Writes pass that same key as
 * the third argument of WriteAsString, which keeps each GUID's two files grouped.
 */
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Vault
{
    public class WorkflowVault
    {
        /// <summary>
        /// Public so that the factory can pair these file names with the workflow store.
        /// </summary>
        public static readonly string[] FileNames = new[] { WorkflowFileName, ConnectorTasksFileName };

        private const string WorkflowFileName = "workflow.json";

        private const string ConnectorTasksFileName = "tasks.json";

        public WorkflowVault(IFileStore fileStore)
        {
            FileStore = fileStore;
        }

        private IFileStore FileStore { get; }

        public ValueTask<string> ReadConnectorTasks(Guid id)
            => ReadDataAsString(id, ConnectorTasksFileName);

        public ValueTask<string> ReadWorkflowData(Guid id)
             => ReadDataAsString(id, WorkflowFileName);

        public ValueTask WriteConnectorTasks(Guid id, string data)
            => FileStore.WriteAsString(ConnectorTasksFileName, data, ShortGuid(id));

        public ValueTask WriteWorkflowData(Guid id, string data)
           => FileStore.WriteAsString(WorkflowFileName, data, ShortGuid(id));

        private async ValueTask<string> ReadDataAsString(Guid id, string fileName)
        {
            // Uses the same key derivation as the write methods, so a read finds what a write
            // stored for that GUID.
            var folder = ShortGuid(id);

            return FileStore.FileExists(fileName, folder)
                 ? await FileStore.ReadAsString(fileName, folder)
                 : null;
        }

        private string ShortGuid(Guid version)
            => version.ToShortGuid();
    }
}
