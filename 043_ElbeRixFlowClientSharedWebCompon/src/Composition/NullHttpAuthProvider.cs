/*
 * Reports that no HTTP authentication is available: GetAuthentication always returns None, so
 * callers never receive a bearer token or basic credentials.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Composition
{
    public class NullHttpAuthProvider : IHttpAuthenticationProvider
    {
        public IMaybe<Either<BearerToken, BasicAuthenticationCredentials>> GetAuthentication()
        {
            return new None<Either<BearerToken, BasicAuthenticationCredentials>>();
        }
    }
}
