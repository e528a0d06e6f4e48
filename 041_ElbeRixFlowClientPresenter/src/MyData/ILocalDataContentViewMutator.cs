/*
 * Starts downloads for the given local data resources.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataContentViewMutator
{
    void StartDownloadLocalDataResources(IEnumerable<LocalDataResource> localDataResources);
}
