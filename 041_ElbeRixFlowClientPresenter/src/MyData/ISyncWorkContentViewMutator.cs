/*
 * Acts on a single SyncWorkItem: retry its sync or skip it.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ISyncWorkContentViewMutator
{
    void RetrySync(SyncWorkItem syncWorkItem);

    void SkipWorkItem(SyncWorkItem syncWorkItem);
}
