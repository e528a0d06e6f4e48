using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;
using Client.Glossary;
using ElbeRix.Framework.Storage;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Implements a disk treasurer for Flow Client that attempts to download treasures before having them fetched from disk by
    /// other code.
    /// </summary>
    public class ClientTreasurer : IDiskTreasurer
    {
        readonly ITreasureDownloader downloader;
        readonly LocalVault local;
        readonly Guid? processIdentity;
        readonly SuitcaseStorageCoordinator suitcases;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="local">Local vault to store data in.</param>
        /// <param name="downloader">Downloader to download from the server.</param>
        public ClientTreasurer(LocalVault local, ITreasureDownloader downloader, Guid? processIdentity, SuitcaseStorageCoordinator suitcasesOrNull)
        {
            this.local = local;
            this.downloader = downloader;
            this.processIdentity = processIdentity;
            this.suitcases = suitcasesOrNull;
        }

        /// <summary>
        /// Return true if this treasurer has disk space available to get paths; false if not.
        /// </summary>
        /// <returns></returns>
        public bool CanGetPaths() => local.CanGetDiskPaths;

        /// <summary>
        /// Get the physical local disk path to the file represented by this treasure, fetching it from the server if it can't be
        /// found in the local vault.
        /// </summary>
        /// <param name="treasure">The treasure in question.</param>
        /// <returns></returns>
        public async ValueTask<IDiskPath> GetPath(Treasure treasure, bool createDirectory)
        {
            // A suitcase is used only when it can give disk paths; Return falls back to false,
            // which covers a null coordinator.
            if (suitcases.Return(s => s.CanGetDiskPaths, false) && suitcases.ContainsTreasureInAnySuitcase(treasure.Identity.Value))
                return suitcases.GetTreasurePathFromAnySuitcase(treasure.Identity.Value);

            // A download happens only on a local miss; once it has run, the path below is expected
            // to exist in the vault.
            if (!local.TreasureExists(treasure.Identity.Value))
            {
                await downloader.DownloadTreasure(treasure.Identity.Value, processIdentity, local);
            }

            // createDirectory is passed through to the vault, which creates the parent folder when
            // it is true.
            return local.GetDiskPath(treasure.Identity.Value, createDirectory);
        }

        /// <summary>
        /// Get a stream to the limestone containing this treasure, fetching it from the server if it can't be found in the
        /// local vault.
        /// </summary>
        /// <param name="treasure">The treasure in question.</param>
        /// <returns></returns>
        public async Task<Stream> OpenTreasure(Treasure treasure)
        {
            // Reading a stream needs no disk paths, so unlike GetPath this only checks for null.
            if (suitcases != null && suitcases.ContainsTreasureInAnySuitcase(treasure.Identity.Value))
                return await suitcases.ReadTreasureFromAnySuitcase(treasure.Identity.Value);

            // Suitcases take precedence; the server is contacted only when neither a suitcase nor
            // the vault holds the treasure.
            if (!local.TreasureExists(treasure.Identity.Value))
            {
                await downloader.DownloadTreasure(treasure.Identity.Value, processIdentity, local);
            }

            return await local.ReadTreasureData(treasure.Identity.Value);
        }

        /// <summary>
        /// True when a suitcase or the local vault holds the treasure; the server is not asked.
        /// </summary>
        public ValueTask<bool> ContainsTreasure(Treasure treasure)
        {
            return new ValueTask<bool>((suitcases != null && suitcases.ContainsTreasureInAnySuitcase(treasure.Identity.Value)) || local.TreasureExists(treasure.Identity.Value));
        }

        /// <summary>
        /// Fetches the treasure from the server into the local vault unless it is already there.
        /// The connector is not asked: the Flow server serves every treasure of the execution.
        /// </summary>
        public async Task DownloadTreasure(ConnectorId connectorId, TreasureId treasureId, CancellationToken cancellationToken)
        {
            if (!local.TreasureExists(treasureId.Value))
            {
                await downloader.DownloadTreasure(treasureId.Value, processIdentity, local);
            }
        }

        /// <summary>
        /// Save a treasure via a delegate that writes data to a stream.
        /// </summary>
        /// <param name="writer">Action that writes data to the provided stream.</param>
        /// <param name="id">Optional id for the new treasure; if not specified a new id is generated.</param>
        /// <returns>A new treasure record to represent the data that was saved to the underlying limestone.</returns>
        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, TreasureId id)
        {
            // Saved locally only, so not yet on the server; the returned Treasure reuses the
            // caller's id.
            await local.WriteTreasureData(id.Value, writer, existsOnServer: false);
            return new Treasure(id);
        }

        /// <summary>
        /// Delete the file at the given path.
        /// </summary>
        /// <param name="path">Path to the file to delete.</param>
        public void DeleteOriginalFile(string path)
        {
            local.DeleteTreasureData(path);
        }
    }
}
