using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.MyData;

/// <summary>
/// View for sync work groups; Initialize comes before Started, which receives the full categorized
/// list.
/// </summary>
public interface ISyncWorkView
{
    /// <summary>
    /// Initialize the sync work view
    /// </summary>
    void Initialize();

    /// <summary>
    /// Complete initialization of the sync-work view
    /// </summary>
    /// <param name="items">
    /// list of items depicting work which is currently being synced
    /// </param>
    void Started(List<IEither<SyncWorkCategory, SyncWorkGroupInfo>> items);

    /// <summary>
    /// Updates an existing sync work group
    /// </summary>
    void UpdateSyncWorkGroupStatus(SyncWorkGroupInfo groupInfo);

    /// <summary>
    /// Transition to the Sync-work content view
    /// </summary>
    void TransitionToSyncWorkContentView(ExecutionId executionId);
}
