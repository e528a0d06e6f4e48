/*
 * Processes the offline queue, reporting status changes to the delegate.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IQueueWorker
{
    Task Run(IQueueWorkerDelegate workerDelegate);
}
