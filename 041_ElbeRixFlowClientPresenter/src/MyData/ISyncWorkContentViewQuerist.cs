namespace ElbeRix.Flow.Client.Presenter.MyData;

/// <summary>
/// Read side of the sync work content view, with a change event so the view can refresh single
/// items.
/// </summary>
public interface ISyncWorkContentViewQuerist
{
    /// <summary>
    /// Retrieve the sync work items
    /// </summary>
    ValueTask<IEnumerable<SyncWorkItem>> GetSyncWorkItems();

    /// <summary>
    /// Retrieve the name of the app
    /// </summary>
    ValueTask<string> GetNameOfApp();

    /// <summary>
    /// Runs when a sync work item changes
    /// </summary>
    public event EventHandler<SyncWorkItem> WorkItemChanged;
}
