/*
 * Opens a browser for a URL and holds an optional callback that receives the authentication
 * result.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IAuthenticationCallbackListener
    {
        IMaybe<Action<AuthenticationCallbackResult>> Callback { get; set; }

        void OpenBrowser(OpenUrlInfo urlInfo);
    }
}
