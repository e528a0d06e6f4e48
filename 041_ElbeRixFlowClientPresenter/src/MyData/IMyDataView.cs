/*
 * Initialized with whether preload data and sync work data exist.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface IMyDataView
{
    void Initialize(bool hasPreloadData, bool hasSyncWorkData);
}
