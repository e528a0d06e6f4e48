/*
 * Keeps treasures in an InMemoryStorage, keyed by the string form of each treasure's Identity, so
 * saving and opening with the same identity reach the same entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    // A simple treasurer that holds all resources in memory
    // Handy for testing
    public class InMemoryTreasurer : ITreasurer
    {
        private InMemoryStorage _storage;

        public InMemoryTreasurer(InMemoryStorage storage = null)
        {
            // A storage passed in may be shared with other code; without one, a fresh empty store
            // is used.
            _storage = storage ?? new InMemoryStorage();
        }

        public async Task<Stream> OpenTreasure(Treasure treasure)
        {
            return await _storage.ReadEntry(treasure.Identity.ToString());
        }

        public ValueTask<bool> ContainsTreasure(Treasure treasure)
        {
            return new ValueTask<bool>(_storage.ContainsEntry(treasure.Identity.ToString()));
        }

        /// <summary>
        /// Everything is held in memory already, so there is nothing to download.
        /// </summary>
        public Task DownloadTreasure(ConnectorId connectorId, TreasureId treasureId, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, TreasureId id)
        {
            var treasure = new Treasure(id);
            await _storage.WriteEntry(treasure.Identity.ToString(), writer);
            return treasure;
        }

        public void Clear()
        {
            // Swaps in a new store instead of emptying the old one, so a storage given to the
            // constructor keeps its entries.
            _storage = new InMemoryStorage();
        }

        /// <summary>
        /// Counts by enumerating every entry on each access.
        /// </summary>
        public int TreasureCount => _storage.Entries.Count();
    }
}
