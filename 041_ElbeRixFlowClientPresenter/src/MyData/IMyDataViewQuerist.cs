/*
 * Preload data is checked synchronously and sync work data asynchronously.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface IMyDataViewQuerist
{
    bool HasPreloadData();
    Task<bool> HasSyncWorkData();
}
