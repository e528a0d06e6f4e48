/*
 * Declares running the reader, adding or removing status-update listeners, and asking whether one
 * group's item runs.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IQueueStatusReader
{
    void Run();
    void Subscribe(Action<QueueStatusUpdateMessage> action);
    void Unsubscribe(Action<QueueStatusUpdateMessage> action);
    bool IsRunning(string groupId, string itemId);
}
