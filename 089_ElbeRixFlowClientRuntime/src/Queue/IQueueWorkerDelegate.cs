/*
 * Receives a queue item's new status, identified by group id and item id.
 */
namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public interface IQueueWorkerDelegate
    {
        void StatusChanged(string groupId, string itemId, QueueItemStatus status);
    }
}
