/*
 * Manages a client's persistent storage in three subsectors, Suitcases, Executions and Treasures,
 * each further split into subsectors named by short GUID. Execution state lives under the
 * execution identity. Treasure vaults are keyed by process identity when one exists and otherwise
 * by execution identity, so executions of one process share a vault. Vaults are cached by a
 * VaultFactory and handed to ClientTreasurer instances together with the downloader and the
 * suitcase coordinator. Clean forgets cached vaults and removes execution and treasure subsectors
 * not named in the keeper lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Framework.Storage;

using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Client.Runtime.Persistence;

namespace ElbeRix.Flow.Client.Runtime
{
    class StorageManager
    {
        private readonly IPersistentStorage storage;

        private readonly SuitcaseStorageCoordinator suitcaseStorageCoordinator;
        private readonly VaultFactory vaultFactory;
        private readonly ITreasureDownloader downloader;

        public StorageManager(IPersistentStorage storage, ISerializer serializer, ITreasureDownloader downloader)
        {
            this.storage = storage;
            suitcaseStorageCoordinator = new SuitcaseStorageCoordinator(GetSuitcasesSector());
            vaultFactory = new VaultFactory(serializer);
            this.downloader = downloader;
        }

        public SuitcaseStorageCoordinator SuitcaseStorageCoordinator { get { return suitcaseStorageCoordinator; } }

        /// <summary>
        /// Builds a fresh state storage wrapper for the execution and checks for its state entry.
        /// The start-or-resume extension methods use this to choose between resuming and starting
        /// anew.
        /// </summary>
        public bool ContainsExecutionState(Guid executionIdentity)
        {
            IExecutionStateStorage stateStorage = CreateExecutionStateStorage(executionIdentity);
            return stateStorage.StateStorage.ContainsEntry(stateStorage.StateEntryKey);
        }

        public IExecutionStateStorage CreateExecutionStateStorage(Guid executionIdentity)
        {
            return new ClientExecutionStateStorage(CreateExecutionStorageSector(executionIdentity));
        }

        public void Clean(IEnumerable<Guid> keeperExecutions, IEnumerable<Guid> keeperProcesses)
        {
            Comb(keeperExecutions, keeperProcesses);
        }

        public ITreasurer CreateTreasurer(Guid executionIdentity, Guid? processIdentity)
        {
            return new ClientTreasurer(GetVault(executionIdentity, processIdentity), downloader, processIdentity, suitcaseStorageCoordinator);
        }

        private void Comb(IEnumerable<Guid> keeperExecutions, IEnumerable<Guid> keeperProcesses)
        {
            // Cached vaults are dropped first, then the stored subsectors. Ids are lowercased on
            // both sides, so the comparison ignores the case of the short GUID text.
            vaultFactory.ForgetAllExcept(keeperExecutions.Concat(keeperProcesses));

            IEnumerable<string> keepers = keeperExecutions.Concat(keeperProcesses).Select(g => g.ToShortGuid().ToLower());
            GetExecutionsSector().CombSubsectors(id => keepers.Contains(id.ToLower()));
            GetTreasuresSector().CombSubsectors(id => keepers.Contains(id.ToLower()));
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

        /// <summary>
        /// For example, two executions started with the same process identity get the same vault,
        /// because the factory key is processIdentity ?? executionIdentity.
        /// </summary>
        internal LocalVault GetVault(Guid executionIdentity, Guid? processIdentity)
        {
            return vaultFactory.MakeOrGet(processIdentity ?? executionIdentity, CreateTreasureStorage);
        }

    }
}
