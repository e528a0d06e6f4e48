/*
 * Commands of the offline queue screen: start-up, and removing or retrying one queued item.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineQueueViewPresenter : IPagePresenter<IOfflineQueueView>
{
    IStartableCommand OnInitialize { get; }
    IStartableCommand<QueueItem> OnRemove { get; }
    IStartableCommand<QueueItem> OnRetry { get; }
}
