/*
 * Returns either a bearer token or basic credentials, or nothing when no authentication is
 * available.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IHttpAuthenticationProvider
    {
        IMaybe<Either<BearerToken, BasicAuthenticationCredentials>> GetAuthentication();
    }
}
