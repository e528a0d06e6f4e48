/*
 * Chooses which stored credential to attach to HTTP requests. It checks the basic-credentials
 * storage first and falls back to the bearer-token storage, wrapping whichever it finds in an
 * Either. When neither storage holds a value, it returns an empty Maybe.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network;

public class HttpAuthenticationProvider : IHttpAuthenticationProvider
{
    public HttpAuthenticationProvider(
        IAuthenticationStorage<BearerToken> bearerAuthenticationStorage,
        IAuthenticationStorage<BasicAuthenticationCredentials> basicAuthenticationStorage)
    {
        _bearerAuthenticationStorage = bearerAuthenticationStorage;
        _basicAuthenticationStorage = basicAuthenticationStorage;
    }

    public IMaybe<Either<BearerToken, BasicAuthenticationCredentials>> GetAuthentication()
    {
        // Basic credentials take precedence: when they are present, the bearer storage is never
        // queried, even if it also holds a token.
        if (_basicAuthenticationStorage.GetAuthentication().TryGetValue(out var basicAuthenticationCredentials))
        {
            return Actually.Yes(new Either<BearerToken, BasicAuthenticationCredentials>(basicAuthenticationCredentials));
        }

        if (_bearerAuthenticationStorage.GetAuthentication().TryGetValue(out var bearerToken))
        {
            return Actually.Yes(new Either<BearerToken, BasicAuthenticationCredentials>(bearerToken));
        }

        return Actually.No<Either<BearerToken, BasicAuthenticationCredentials>>();
    }

    private readonly IAuthenticationStorage<BearerToken> _bearerAuthenticationStorage;
    private readonly IAuthenticationStorage<BasicAuthenticationCredentials> _basicAuthenticationStorage;
}
