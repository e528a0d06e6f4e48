/*
 * Holds one captured environment of values either in memory (eager) or as a stored copy loaded on
 * first use (deferred), both behind IRepresentation. A lock guards the current representation.
 * Public readers copy it under the lock and call it outside, so slow loads or stores never hold
 * the lock. Replace swaps in a new eager representation and records the old identifier as history.
 * GetLineage snapshots the current and historical identifiers for cleanup, which calls
 * ForgetHistoricalIdentifier once an old stored copy is removed.
 */
using System.Collections.Immutable;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime.Step;

internal sealed class ComponentCapture
{
    private readonly object _stateLock = new();
    /// <summary>
    /// Identifiers of earlier representations whose stored copies may still exist and await
    /// cleanup.
    /// </summary>
    private readonly HashSet<Guid> _previousIdentifiers = new();
    private IRepresentation _representation;

    private ComponentCapture(IRepresentation representation)
    {
        _representation = representation;
    }

    public Guid Identifier
    {
        get
        {
            lock (_stateLock)
                return _representation.Identifier;
        }
    }

    /// <summary>
    /// Wraps a new in-memory resource. Its stored copy is written only when StoreIfNeeded runs.
    /// </summary>
    public static ComponentCapture CreateNew(IEnvironment<Value> value) => new(
        new EagerRepresentation(StoredResource<IEnvironment<Value>>.CreateNew(value)));

    /// <summary>
    /// For an environment already in storage: the identifier and treasure references are known up
    /// front, and the loader runs only when the value is first read.
    /// </summary>
    public static ComponentCapture CreateDeferred(
        Guid identifier,
        IReadOnlySet<TreasureId> treasureReferences,
        Func<ValueTask<IEnvironment<Value>>> loader) => new(
            new DeferredRepresentation(identifier, treasureReferences, loader));

    internal void Replace(IEnvironment<Value> value) => Replace(new EagerRepresentation(
        StoredResource<IEnvironment<Value>>.CreateNew(value)));

    /// <summary>
    /// ToArray copies the history, so a later Replace or ForgetHistoricalIdentifier does not change
    /// a lineage already handed out.
    /// </summary>
    internal CaptureLineage GetLineage()
    {
        lock (_stateLock)
            return new CaptureLineage(this, _representation.Identifier, _previousIdentifiers.ToArray());
    }

    public ValueTask<IEnvironment<Value>> GetValue()
    {
        IRepresentation representation;
        // Only the reference is read under the lock. The call below may await a load, and another
        // thread may Replace meanwhile without affecting this call.
        lock (_stateLock)
            representation = _representation;
        return representation.GetValue();
    }

    public ValueTask<IReadOnlySet<TreasureId>> GetTreasureReferences()
    {
        IRepresentation representation;
        lock (_stateLock)
            representation = _representation;
        return representation.GetTreasureReferences();
    }

    public ValueTask<Guid> StoreIfNeeded(
        Func<Guid, IEnvironment<Value>, ValueTask<IReadOnlySet<TreasureId>>> store)
    {
        IRepresentation representation;
        lock (_stateLock)
            representation = _representation;
        return representation.StoreIfNeeded(store);
    }

    private void Replace(IRepresentation replacement)
    {
        lock (_stateLock)
        {
            // The old identifier is kept only when it differs. For example, replacing A with B
            // adds A to the history, but replacing A with another A adds nothing.
            if (_representation.Identifier != replacement.Identifier)
                _previousIdentifiers.Add(_representation.Identifier);
            _representation = replacement;
        }
    }

    internal void ForgetHistoricalIdentifier(Guid identifier)
    {
        lock (_stateLock)
            _previousIdentifiers.Remove(identifier);
    }

    internal readonly record struct CaptureLineage(
        ComponentCapture Owner,
        Guid CurrentIdentifier,
        IReadOnlyList<Guid> HistoricalIdentifiers);

    private sealed class EagerRepresentation : IRepresentation
    {
        private readonly StoredResource<IEnvironment<Value>> _resource;
        private readonly object _treasureReferencesLock = new();
        /// <summary>
        /// Computed lazily by scanning the value, or overwritten with the set the store callback
        /// returns.
        /// </summary>
        private Task<IReadOnlySet<TreasureId>> _treasureReferencesTask;

        public EagerRepresentation(StoredResource<IEnvironment<Value>> resource)
        {
            _resource = resource;
        }

        public Guid Identifier => _resource.Identifier;

        public ValueTask<IEnvironment<Value>> GetValue() => ValueTask.FromResult(_resource.Value);

        public ValueTask<IReadOnlySet<TreasureId>> GetTreasureReferences()
        {
            lock (_treasureReferencesLock)
            {
                // Under the lock, concurrent callers share one scan task instead of each starting
                // its own.
                _treasureReferencesTask ??= FindTreasureReferences();
                return new ValueTask<IReadOnlySet<TreasureId>>(_treasureReferencesTask);
            }
        }

        public async ValueTask<Guid> StoreIfNeeded(
            Func<Guid, IEnvironment<Value>, ValueTask<IReadOnlySet<TreasureId>>> store) =>
            await _resource.StoreIfNeeded(async (identifier, value) =>
            {
                var references = await store(identifier, value);
                // After a store, the callback's references replace the cached set, so later reads
                // skip the scan.
                lock (_treasureReferencesLock)
                    _treasureReferencesTask = Task.FromResult<IReadOnlySet<TreasureId>>(
                        references.ToImmutableHashSet());
            });

        private async Task<IReadOnlySet<TreasureId>> FindTreasureReferences() =>
            await _resource.Value.FindBinariesIds();
    }

    private sealed class DeferredRepresentation : IRepresentation
    {
        private readonly Func<ValueTask<IEnvironment<Value>>> _loader;
        private readonly object _loadLock = new();
        private readonly IReadOnlySet<TreasureId> _treasureReferences;
        private Task<IEnvironment<Value>> _loadTask;

        public DeferredRepresentation(
            Guid identifier,
            IReadOnlySet<TreasureId> treasureReferences,
            Func<ValueTask<IEnvironment<Value>>> loader)
        {
            Identifier = identifier;
            // Copies into an immutable set so later changes to the caller's set do not leak in.
            _treasureReferences = treasureReferences.ToImmutableHashSet();
            _loader = loader;
        }

        public Guid Identifier { get; }

        public ValueTask<IReadOnlySet<TreasureId>> GetTreasureReferences() =>
            ValueTask.FromResult(_treasureReferences);

        public ValueTask<IEnvironment<Value>> GetValue()
        {
            Task<IEnvironment<Value>> loadTask;
            lock (_loadLock)
                loadTask = _loadTask ??= LoadAsync();
            return new ValueTask<IEnvironment<Value>>(AwaitLoad(loadTask));
        }

        /// <summary>
        /// A deferred value is already stored under its identifier, so the store callback is never
        /// invoked.
        /// </summary>
        public ValueTask<Guid> StoreIfNeeded(
            Func<Guid, IEnvironment<Value>, ValueTask<IReadOnlySet<TreasureId>>> store) =>
            ValueTask.FromResult(Identifier);

        private async Task<IEnvironment<Value>> LoadAsync() => await _loader();

        /// <summary>
        /// On failure this clears the cached task so the next GetValue retries. The ReferenceEquals
        /// check avoids discarding a newer task started by another caller, and the original
        /// exception is rethrown.
        /// </summary>
        private async Task<IEnvironment<Value>> AwaitLoad(Task<IEnvironment<Value>> loadTask)
        {
            try
            {
                return await loadTask;
            }
            catch
            {
                lock (_loadLock)
                {
                    if (ReferenceEquals(_loadTask, loadTask))
                        _loadTask = null;
                }

                throw;
            }
        }
    }

    private interface IRepresentation
    {
        Guid Identifier { get; }

        ValueTask<IEnvironment<Value>> GetValue();

        ValueTask<IReadOnlySet<TreasureId>> GetTreasureReferences();

        ValueTask<Guid> StoreIfNeeded(
            Func<Guid, IEnvironment<Value>, ValueTask<IReadOnlySet<TreasureId>>> store);
    }
}
