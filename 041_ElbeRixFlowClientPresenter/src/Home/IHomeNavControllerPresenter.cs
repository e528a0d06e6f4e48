/*
 * Commands the home navigation screen fires: opening the menu, checking for and running deep
 * links, logging out behind a dialog, and initializing. It also lets deep-link events be received
 * directly.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeNavControllerPresenter : IPagePresenter<IHomeNavControllerView>
{
    IStartableCommand OnMenuOpen { get; }
    IStartableCommand OnDeeplinkCheck { get; }
    IUICommand<DeepLinkEvent> OnStartDeepLinkExecution { get; }
    IStartableCommand<IDialogViewer> OnLogout { get; }
    IStartableCommand OnInitialize { get; }
    DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent);
}
