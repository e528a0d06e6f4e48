/*
 * Supplies web link information as an IMaybe, which may hold nothing.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface IWebLinkHandlingService
    {
        IMaybe<WebLinkInfo> GetWebLinkInfo();
    }
}
