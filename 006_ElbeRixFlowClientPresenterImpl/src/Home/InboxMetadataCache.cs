/*
 * Keeps small per-inbox counters keyed by app version, retaining at most one version per app: each
 * status event updates the entry for its reference and discards the entry for any older reference
 * of the same app. Get returns null for versions never seen or already superseded.
 */
using Client.Core.Inbox;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home;

public class InboxMetadataCache
{
    public CachedInboxMetadata? Get(AppVersionReference app)
    {
        return _inboxCache.GetValueOrDefault(app);
    }

    /// <summary>
    /// Remove the entry if there is a known entry for the given <see cref="AppId"/> but it
    /// has a different version. Old versions will never show up again.
    /// </summary>
    public void PutOrUpdate(InboxStatusUpdateEvent updateEvent)
    {
        // For example, with app A at version 1 cached, an event for A at version 2 removes the
        // version 1 entry, and a new version 2 entry is created below.
        if (_latestReferenceByAppId.TryGetValue(updateEvent.InboxAppReference.AppId, out var found) &&
            found != updateEvent.InboxAppReference)
        {
            _inboxCache.Remove(found);
        }

        var cached = Get(updateEvent.InboxAppReference);

        if (cached is null)
        {
            _inboxCache[updateEvent.InboxAppReference] = cached = new CachedInboxMetadata();
        }

        _latestReferenceByAppId[updateEvent.InboxAppReference.AppId] = updateEvent.InboxAppReference;

        switch (updateEvent)
        {
            // A failure still counts the tasks that remain running.
            case TaskGenerationFailedEvent taskGenerationFailedEvent:
                cached.HasTaskGenerationErrors = true;
                cached.IsRefreshingTasks = false;
                cached.NbrOfInboxItems = taskGenerationFailedEvent.RunningTasks.Count;
                break;
            // An in-progress event only raises the refreshing flag, keeping the previous item
            // count and error flag.
            case TasksGenerationInProgressEvent:
                cached.IsRefreshingTasks = true;
                break;
            case TasksUpdatedEvent tasksUpdatedEvent:
                cached.HasTaskGenerationErrors = false;
                cached.IsRefreshingTasks = false;
                cached.NbrOfInboxItems = tasksUpdatedEvent.NewTasks.Count;
                break;
            case TasksNotGeneratedEvent:
                cached.IsRefreshingTasks = false;
                cached.HasTaskGenerationErrors = false;
                cached.NbrOfInboxItems = 0;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(updateEvent));
        }
    }

    public void Clear()
    {
        _inboxCache.Clear();
        _latestReferenceByAppId.Clear();
    }

    public void Remove(AppId appId)
    {
        // Unknown app ids are ignored.
        if (!_latestReferenceByAppId.TryGetValue(appId, out var found))
        {
            return;
        }

        _inboxCache.Remove(found);
        _latestReferenceByAppId.Remove(appId);
    }

    private readonly Dictionary<AppVersionReference, CachedInboxMetadata> _inboxCache = new();

    /// <summary>
    /// Maps each app to the one reference whose entry is kept in the cache.
    /// </summary>
    private readonly Dictionary<AppId, AppVersionReference> _latestReferenceByAppId = new();
}

public class CachedInboxMetadata
{
    public bool HasTaskGenerationErrors { get; set; }
    public bool IsRefreshingTasks { get; set; }
    public int NbrOfInboxItems { get; set; }
}
