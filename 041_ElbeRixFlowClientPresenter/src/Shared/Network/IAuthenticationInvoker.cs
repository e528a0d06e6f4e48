/*
 * Opens a browser at a URL, optionally in a private session, and awaits the authentication
 * callback result.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network;

public interface IAuthenticationInvoker
{
	Task<AuthenticationCallbackResult> OpenBrowser(string url, bool privateSession);
}
