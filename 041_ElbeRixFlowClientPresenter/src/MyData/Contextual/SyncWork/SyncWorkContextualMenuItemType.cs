/*
 * Actions that an entry in the sync-work item contextual menu can stand for.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

public enum SyncWorkContextualMenuItemType
{
    Retry,
    CopyToClipboard,
    Skip,
}
