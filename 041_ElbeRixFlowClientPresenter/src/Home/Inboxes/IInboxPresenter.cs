/*
 * Commands of an inbox screen: start-up, starting a task, reloading and changing the view state.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxPresenter : IPagePresenter<IInboxView>
{
    IStartableCommand OnInitialize { get; }
    IUICommand<InboxTask> OnStartItem { get; }
    IUICommand OnStarted { get; }
    IUICommand OnReloadMenu { get; }
    IStartableCommand<InboxViewState> OnChangeViewState { get; }
    bool IsReloading();
}
