/*
 * Screen of the home navigation, set up once with user, server, offline state, banner colour and
 * scanner, then updated or moved to execution.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeNavControllerView : IView
{
    void Initialize(string userName, string serverName, bool hasOfflineWorkflows, ColorCode bannerColor, IExternalScanner externalScanner);
    void UpdateOfflineVisibility(bool hasOfflineWorkflows);
    void StartWorkflowFromDeepLinkQuestion(DeepLinkEvent deepLinkEvent);
    void TransitionToExecutionView(Guid jobId);
}
