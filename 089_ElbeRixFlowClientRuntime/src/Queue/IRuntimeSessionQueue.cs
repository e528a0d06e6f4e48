/*
 * Queue tied to a runtime session that tries to execute items and supports saving and removing
 * whole buckets.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public interface IRuntimeSessionQueue
    {
        RuntimeSession Session { get; }
        Task<QueueExecuteStatus> TryExecute(QueueItem item);
        Task Save();
        Task Remove(QueueBucket queueBucket);
    }
}
