/*
 * Starts local data downloads for the given apps.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataViewMutator
{
    void StartDownloadLocalDataResourcesForApps(IEnumerable<AppWithLocalData> appWithPreloadData);
}
