using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

/// <summary>
/// Read side of the grouped sync work view; groups stream in as they are categorized.
/// </summary>
public interface ISyncWorkViewQuerist
{  
    /// <summary>
    /// Get information about the sync work run categorized by pending and those currently being synced
    /// </summary>
    IAsyncEnumerable<IEither<SyncWorkCategory, SyncWorkGroupInfo>> GetCategorizedSyncWorkGroupInfo();

    /// <summary>
    /// Runs when a sync work item group changes
    /// </summary>
    public event EventHandler<SyncWorkGroupInfo> WorkItemGroupChanged;
}
