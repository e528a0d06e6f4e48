/*
 * List of queued offline items, shown once and then changed item by item.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineQueueView
{
    void Initialize(string title, IReadOnlyList<QueueItem> items);
    void UpdateItem(QueueItem item);
    void RemoveItem(QueueItem item);
}
