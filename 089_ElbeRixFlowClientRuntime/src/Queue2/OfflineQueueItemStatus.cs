/*
 * The four states of an offline queue item: waiting, ongoing, completed or failed.
 */
namespace ElbeRix.Flow.Client.Runtime.Queue2
{
    public enum OfflineQueueItemStatus
    {
        Waiting, Ongoing, Completed, Failed
    }
}
