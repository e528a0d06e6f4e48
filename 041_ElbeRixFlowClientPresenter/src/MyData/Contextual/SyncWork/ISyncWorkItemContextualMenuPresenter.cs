using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

/// <summary>
/// Presenter for the menu of one sync work item; every action takes the item the menu was opened
/// for.
/// </summary>
public interface ISyncWorkItemContextualMenuPresenter : IPagePresenter<ISyncWorkItemContextualMenuView>
{
    /// <summary>
    /// Initialize the sync-work item view.
    /// </summary>
    IPresenterAction OnInitialize { get; }

    /// <summary>
    /// Invoked when skipping an item.
    /// </summary>
    IPresenterAction<SyncWorkItem> OnSkipItem { get; }

    /// <summary>
    /// Invoked when retrying an item.
    /// </summary>
    IPresenterAction<SyncWorkItem> OnRetryItem { get; }

    /// <summary>
    /// Invoked when copying error messages to the clipboard.
    /// </summary>
    IPresenterAction<SyncWorkItem> OnCopyErrorMessage { get; }
}
