/*
 * Returns an optional user id header value, or nothing when none is available.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IUserIdHeaderProvider
    {
        IMaybe<string> GetUserIdHeader();
    }
}
