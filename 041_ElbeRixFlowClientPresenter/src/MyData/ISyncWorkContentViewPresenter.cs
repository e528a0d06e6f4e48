/*
 * Presenter contract for the sync-work content view. It has one parameterless initialize action
 * and four actions that each take the SyncWorkItem they act on: retry, skip, open its contextual
 * menu, or copy its error message.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ISyncWorkContentViewPresenter : IPagePresenter<ISyncWorkContentView>
{
    IPresenterAction OnInitialize { get; } 
    IPresenterAction<SyncWorkItem> OnRetrySync { get; }
    IPresenterAction<SyncWorkItem> OnSkipWorkItem { get; }
    IPresenterAction<SyncWorkItem> OnOpenContextualMenu { get; }
    IPresenterAction<SyncWorkItem> OnCopyErrorMessage { get; }
}
