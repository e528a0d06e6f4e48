using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
    /// <summary>
    /// Interface for a platform specific authentication browser opener.
    /// </summary>
    public interface IAuthBrowserOpener
    {
        /// <summary>
        /// Opens the given url in a external browser view
        /// </summary>
        /// <param name="url">the url to open</param>
        /// <param name="privateSession">Open the url in a private session</param>
        /// <param name="handler">the handler for the authentication callback</param>
        ValueTask OpenBrowser(string url, bool privateSession, IAuthenticationCallbackHandler handler);
    }
}
