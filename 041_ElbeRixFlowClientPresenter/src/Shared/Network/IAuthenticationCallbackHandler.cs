/*
 * Receives an authentication result URL, or a cancellation with an optional error.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IAuthenticationCallbackHandler
    {
        void HandleAuthenticationResult(string url);
        void Cancel(IMaybe<string> error);
    }
}
