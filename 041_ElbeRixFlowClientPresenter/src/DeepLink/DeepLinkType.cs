/*
 * Deep-link categories. None marks links that are unrecognised or rejected, and DeepLinkService
 * never stores it as a pending event.
 */
namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public enum DeepLinkType
    {
        None,

        AppLinkRunWorkflow,
        OpenIdLogin,
        Authenticate,
        AppLinkConnectServer,
        ExternalAppResultSuccess,
        ExternalAppResultFailure
    }
}
