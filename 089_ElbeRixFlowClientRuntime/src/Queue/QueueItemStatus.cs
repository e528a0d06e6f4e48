/*
 * Queue item states; Running and Stopped are aliases with the same values as Working and Waiting.
 */
namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public enum QueueItemStatus
    {
        Waiting,
        Working,
        Failed,
        Completed,
        Running = Working,
        Stopped = Waiting
    }
}
