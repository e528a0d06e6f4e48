/*
 * Persists scripting environments in storage as one record value through ValueStore, which also
 * receives a treasurer. One store variant wraps the treasurer to learn which treasures were saved
 * during the write. It returns those together with the binaries the environment already
 * references. Reading, storing and removing all derive the key the same way from the Guid, so they
 * address one entry per identifier.
 */
using System.Linq;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Values
{
    public static class BinaryEnvironmentStore
    {
        public static async ValueTask<IEnvironment<Value>> ReadStoredEnvironment(Guid identifier, IPersistentStorage storage, ITreasurer treasurer)
        {
            var value = await ValueStore.ReadValue(ToStorageKey(identifier), storage, treasurer);
            global::Engine.Scripting2.Maybe<string> maybeParentId = global::Engine.Scripting2.Maybe.None;
            // The conversion starts from no parent id.
            return value.ToEnvironment(ref maybeParentId);
        }

        public static ValueTask StoreEnvironment(Guid identifier, IEnvironment<Value> environment,
            IPersistentStorage storage, ITreasurer treasurer)
        {
            var recordValue = ValueFactory.Instance.Record(environment.GetValuesFromEnvironment());
            return ValueStore.StoreValue(ToStorageKey(identifier), recordValue, storage, treasurer);
        }

        public static async ValueTask<IReadOnlySet<TreasureId>> StoreEnvironmentAndGetTreasureReferences(Guid identifier, IEnvironment<Value> environment,
            IPersistentStorage storage, ITreasurer treasurer)
        {
            // Collected before storing, so these are the binaries already referenced by the
            // environment, regardless of what the write saves.
            var references = await environment.FindBinariesIds();

            var trackingTreasurer = new TrackingTreasurer(treasurer);
            var recordValue = ValueFactory.Instance.Record(environment.GetValuesFromEnvironment());
            await ValueStore.StoreValue(ToStorageKey(identifier), recordValue, storage, trackingTreasurer);

            // Concatenating and then building a set drops duplicates, so an id that was both
            // referenced and newly saved appears once.
            return references.Concat(trackingTreasurer.SavedTreasureIds).ToHashSet();
        }

        /// <summary>
        /// A treasurer decorator that records the identifiers of all newly saved
        /// (and thus reference-added) treasures.
        /// </summary>
        private sealed class TrackingTreasurer : ITreasurer, IReadonlyTreasurer
        {
            private readonly ITreasurer _inner;

            public HashSet<TreasureId> SavedTreasureIds { get; } = [];

            public TrackingTreasurer(ITreasurer inner)
            {
                _inner = inner;
            }

            public Task<Stream> OpenTreasure(Treasure treasure) => _inner.OpenTreasure(treasure);

            public ValueTask<bool> ContainsTreasure(Treasure treasure) => _inner.ContainsTreasure(treasure);

            public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, TreasureId id)
            {
                var treasure = await _inner.SaveTreasure(writer, id);
                // Records the identity of the returned treasure rather than the id argument, and
                // only after the inner save succeeds. The other members forward unchanged.
                SavedTreasureIds.Add(treasure.Identity);
                return treasure;
            }

            public Task DownloadTreasure(ConnectorId connectorId, TreasureId treasureId, CancellationToken cancellationToken = default)
                => _inner.DownloadTreasure(connectorId, treasureId, cancellationToken);
        }

        public static async ValueTask RemoveStoredEnvironment(Guid identifier, IPersistentStorage storage)
        {
            await storage.DeleteEntry(ToStorageKey(identifier));
        }

        private static string ToStorageKey(Guid identifier) => identifier.ToShortGuid();
    }
}
