/*
 * Commands of the offline screen: start-up, downloading one or several suitcases, and selecting or
 * refreshing a queue group by its string id.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineViewPresenter : IPagePresenter<IOfflineView>
{
    IStartableCommand OnInitialize { get; }
    IStartableCommand<Suitcase> OnStartDownloadingSuitcase { get; }
    IStartableCommand<string> OnQueueGroupSelected { get; }
    IStartableCommand<string> OnRequestRefreshGroup { get; }
    IStartableCommand<IEnumerable<Suitcase>> OnStartDownloadingSuitcases { get; }
}
