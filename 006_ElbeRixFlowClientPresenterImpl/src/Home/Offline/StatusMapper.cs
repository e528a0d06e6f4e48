/*
 * Converts runtime queue item statuses to the statuses the offline screen shows: Failed becomes
 * Error, Stopped becomes Pending, Running stays Running and Completed becomes Sent.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Runtime.Queue;
using QueueItemStatus = ElbeRix.Flow.Client.Runtime.Queue.QueueItemStatus;
using TransactionStatus = ElbeRix.Flow.Client.Presenter.Home.Offline.TransactionStatus;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    static class StatusMapper
    {
        public static TransactionStatus MapStatus(this QueueItemStatus status)
        {
            switch (status)
            {
                case QueueItemStatus.Failed:
                    return TransactionStatus.Error;
                case QueueItemStatus.Stopped:
                    return TransactionStatus.Pending;
                case QueueItemStatus.Running:
                    return TransactionStatus.Running;
                case QueueItemStatus.Completed:
                    return TransactionStatus.Sent;
            }

            // Any value not listed above falls back to Error, so an unmapped state is shown to the
            // user as a failure.
            return TransactionStatus.Error;
        }
    }
}
