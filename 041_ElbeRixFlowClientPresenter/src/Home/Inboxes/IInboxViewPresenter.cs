/*
 * Presenter actions for the inbox screen; OnStarted takes a bool, OnChangeViewState an
 * InboxViewState and OnStartItem the InboxTask to start, while the others take no argument.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public partial interface IInboxViewPresenter : IPagePresenter<IInboxView>, IViewPresenter<IInboxView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction<bool> OnStarted { get; }
    IPresenterAction OnReload { get; }
    IPresenterAction<InboxViewState> OnChangeViewState { get; }
    IPresenterAction<InboxTask> OnStartItem { get; }
    IPresenterAction OnQuit { get; }
}
