/*
 * Returns a stored authentication of type T, or nothing when none is available.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IAuthenticationStorage<T>
    {
        IMaybe<T> GetAuthentication();
    }
}
