/*
 * Actions on an offline queue item row: retry the item or delete it.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline
{
    public interface ITransactionRowClickListener
    {
        void RetryQueueItem(QueueItem item);
        void DeleteQueueItem(QueueItem item);
    }
}
