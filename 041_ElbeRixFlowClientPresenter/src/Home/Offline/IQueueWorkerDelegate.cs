namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

/// <summary>
/// Hears from the queue worker when a queued transaction changes its status.
/// </summary>
public interface IQueueWorkerDelegate
{
    void QueueItemStatusChanged(string groupId, string itemId, TransactionStatus newStatus);
}
