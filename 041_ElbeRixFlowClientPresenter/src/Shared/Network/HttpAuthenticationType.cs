/*
 * HTTP authentication kinds; None is 0 and the default.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public enum HttpAuthenticationType
    {
        None,
        Basic,
        OpenIdConnect
    }
}
