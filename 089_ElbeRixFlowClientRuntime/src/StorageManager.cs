/*
 * Lays out the client's persistent storage: root-level queue and suitcase-list entries, plus the
 * Suitcases, Executions and Treasures subsectors. Execution state lives in a subsector per
 * execution, and treasures live in a vault per process, or per execution when there is no process,
 * cached by the vault factory. Clean keeps only the listed executions and processes, both in the
 * vault cache and in the two subsectors. Treasurers built here combine a vault with the downloader
 * and the suitcase coordinator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime
{
    public class StorageManager
    {
        /// <summary>
        /// The queue and the suitcase list are single entries at the storage root, beside the
        /// subsectors.
        /// </summary>
        private const string QueueFileName = "queue";

        private const string SuitcasesFileName = "suitcaselist";

        private readonly IPersistentStorage storage;

        private readonly SuitcaseStorageCoordinator suitcaseStorageCoordinator;

        private readonly VaultFactory vaultFactory;

        private readonly ITreasureDownloader downloader;

        public StorageManager(IPersistentStorage storage, ISerializer serializer, ITreasureDownloader downloader)
        {
            // storage is assigned first because GetSuitcasesSector on the next line reads it.
            this.storage = storage;
            this.suitcaseStorageCoordinator = new SuitcaseStorageCoordinator(GetSuitcasesSector());
            this.vaultFactory = new VaultFactory(serializer);
            this.downloader = downloader;
        }

        public IPersistentStorageEntryReader QueueReader()
        {
            return storage.ReaderForEntry(QueueFileName);
        }

        public IPersistentStorageEntryWriter QueueWriter()
        {
            return storage.WriterForEntry(QueueFileName);
        }

        public IPersistentStorageEntryReader SuitcasesReader()
        {
            return storage.ReaderForEntry(SuitcasesFileName);
        }

        public IPersistentStorageEntryWriter SuitcasesWriter()
        {
            return storage.WriterForEntry(SuitcasesFileName);
        }

        public SuitcaseStorageCoordinator SuitcaseStorageCoordinator => suitcaseStorageCoordinator;

        /// <summary>
        /// True when the execution's own subsector holds the state entry; the job start methods
        /// check this to choose between resuming a job and starting a fresh one.
        /// </summary>
        public bool ContainsExecutionState(Guid executionIdentity)
        {
            IExecutionStateStorage executionStateStorage = CreateExecutionStateStorage(executionIdentity);
            return executionStateStorage.StateStorage.ContainsEntry(executionStateStorage.StateEntryKey);
        }

        public IExecutionStateStorage CreateExecutionStateStorage(Guid executionIdentity)
        {
            return new ClientExecutionStateStorage(CreateExecutionStorageSector(executionIdentity));
        }

        public ValueTask Clean(IEnumerable<Guid> keeperExecutions, IEnumerable<Guid> keeperProcesses)
        {
            return Comb(keeperExecutions, keeperProcesses);
        }

        public async ValueTask<ITreasurer> CreateTreasurer(Guid executionIdentity, Guid? processIdentity)
        {
            return new ClientTreasurer(await GetVault(executionIdentity, processIdentity), downloader, processIdentity, suitcaseStorageCoordinator);
        }

        private async ValueTask Comb(IEnumerable<Guid> keeperExecutions, IEnumerable<Guid> keeperProcesses)
        {
            // Both keeper lists are joined because vaults are keyed by process identity when one
            // exists and by execution identity otherwise.
            vaultFactory.ForgetAllExcept(keeperExecutions.Concat(keeperProcesses));
            // Subsector names are short guids, compared in lower case on both sides so that a
            // difference in letter case alone does not drop a keeper.
            IEnumerable<string> keepers = keeperExecutions.Concat(keeperProcesses).Select((Guid g) => g.ToShortGuid().ToLower());
            // The predicate is true only for names of keepers; the executions sector is combed
            // before the treasures sector.
            await GetExecutionsSector().CombSubsectors((string id) => keepers.Contains(id.ToLower()));
            await GetTreasuresSector().CombSubsectors((string id) => keepers.Contains(id.ToLower()));
        }

        /// <summary>
        /// Deletes the entries of a single execution within a process from the execution and treasure storage.
        /// </summary>
        public async ValueTask CleanSingleTreasureInProcess(Guid processId, Guid executionId)
        {
            // Execution state lives in its own subsector keyed by execution id; treasure entries
            // are deleted inside the process subsector, keyed by execution id.
            await GetExecutionsSector().DeleteSubsector(executionId.ToShortGuid());
            await GetTreasuresSector().Subsector(processId.ToShortGuid()).DeleteEntry(executionId.ToShortGuid());
        }

        private IPersistentStorage CreateExecutionStorageSector(Guid executionIdentity)
        {
            return GetExecutionsSector().Subsector(executionIdentity.ToShortGuid());
        }

        private IPersistentStorage CreateTreasureStorage(Guid executionOrProcessIdentity)
        {
            return GetTreasuresSector().Subsector(executionOrProcessIdentity.ToShortGuid());
        }

        private IPersistentStorage GetSuitcasesSector()
        {
            return storage.Subsector("Suitcases");
        }

        private IPersistentStorage GetExecutionsSector()
        {
            return storage.Subsector("Executions");
        }

        private IPersistentStorage GetTreasuresSector()
        {
            return storage.Subsector("Treasures");
        }

        internal async ValueTask<LocalVault> GetVault(Guid executionIdentity, Guid? processIdentity)
        {
            VaultFactory vaultFactory = this.vaultFactory;
            // A process identity, when given, wins over the execution identity, so executions in
            // the same process share one vault; for example, executions A and B in process P both
            // get the vault keyed by P.
            Guid value = processIdentity.HasValue ? processIdentity.GetValueOrDefault() : executionIdentity;
            // CreateTreasureStorage is passed as the storage factory, which places a vault's
            // entries in a Treasures subsector named by the short guid.
            return await vaultFactory.MakeOrGet(value, CreateTreasureStorage);
        }
    }
}
