/*
 * Per-row actions on a queued offline transaction: retry or delete the given QueueItem.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public interface ITransactionRowClickListener
    {
        void RetryQueueItem(QueueItem item);
        void DeleteQueueItem(QueueItem item);
    }
}
