/*
 * Sync work view: initialized with the app title and an immutable item list, then given item
 * status updates, a contextual menu, and an item's error message to copy.
 */
using System.Collections.Immutable;
using ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ISyncWorkContentView
{
    void Initialize(string appTitle, ImmutableList<SyncWorkItem> items);
    void UpdateSyncWorkItemStatus(SyncWorkItem item);
    void OpenContextualMenu(ISyncWorkItemContextualMenuPresenter presenter);
    void CopyErrorMessage(SyncWorkItem item);
}
