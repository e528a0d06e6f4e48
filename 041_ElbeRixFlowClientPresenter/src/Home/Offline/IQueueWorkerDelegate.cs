namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IQueueWorkerDelegate
{
    void Run();
    void Subscribe(Action<QueueStatusUpdateMessage> action);
}
