namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

/// <summary>
/// Shows one sync work item together with the menu entries offered for it.
/// </summary>
public interface ISyncWorkItemContextualMenuView
{
    /// <summary>
    /// Initialize the sync-work item view.
    /// </summary>
    void Initialize(SyncWorkItem syncWorkItem, IReadOnlyList<SyncWorkContextualMenuItem> menuItems);
}
