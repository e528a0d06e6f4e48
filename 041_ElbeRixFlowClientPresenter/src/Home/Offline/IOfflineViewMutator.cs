/*
 * Acts on the offline queue; only the retry is awaited as a task.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineViewMutator
{
    void RefreshQueue();
    void RemoveQueueItem(string groupId, string itemId);
    Task RetryQueueItem(string groupId, string itemId);
}
