/*
 * Wraps an OpenID Connect client for the presenter. Each call asks the handler for its
 * configuration, has the factory make a new client from it, and turns that client's outcome into
 * the presenter's result types. Logout logs and swallows any exception, while Authenticate returns
 * a missing configuration or a provider error as a failure value. Refresh responses are converted
 * by the response itself, using the system clock.
 */
using System.Security.Claims;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
    /// <summary>
    /// Signs in and out with the OpenID provider of the handler's configuration, through a client
    /// the factory makes for it; the user name is read from the claims the handler names.
    /// </summary>
    public class OidcLoginHandler(IOidcClientFactory clientFactory) : IOidcLoginHandler
    {
        public async Task Logout(string token, IOidcHandler handler, IExceptionCaughtLogger exceptionCaughtLogger)
        {
            try
            {
                // Without a configuration there is no provider to sign out from, so logout quietly
                // does nothing.
                if (handler.GetConfig().TryGetValue(out var configuration))
                {
                    await clientFactory.CreateClient(configuration).LogoutAsync(token);
                }
            }
            catch (Exception e)
            {
                // Errors from making the client or from logging out are only logged, and the
                // returned task still completes normally.
                exceptionCaughtLogger.Caught(e);
            }
        }

        public async Task<IEither<OidcLoginResult, OidcLoginFailure>> Authenticate(IOidcHandler handler)
        {
            if (!handler.GetConfig().TryGetValue(out var configuration))
            {
                return new Either<OidcLoginResult, OidcLoginFailure>(new OidcLoginFailure("No OpenID configuration."));
            }

            var result = await clientFactory.CreateClient(configuration).LoginAsync();
            // A non-empty provider error ends the login as a failure carrying that text, before
            // any claim or token is read.
            if (!string.IsNullOrEmpty(result.Error))
            {
                return new Either<OidcLoginResult, OidcLoginFailure>(new OidcLoginFailure(result.Error));
            }

            // A result without a user gives an empty claim list, so the handler's user-name lookup
            // gets a list and not null.
            var claims = result.User?.Claims.ToList() ?? new List<Claim>();
            return new Either<OidcLoginResult, OidcLoginFailure>(new OidcLoginResult(handler.GetUsernameClaim(claims), result.AccessToken,
                result.AccessTokenExpiration, result.IdentityToken, result.RefreshToken));
        }

        /// <summary>
        /// TimeProvider.System is passed to the response as its clock.
        /// </summary>
        public IEither<OidcRefreshResult, OidcLoginFailure> HandleRefreshResult(OidcRefreshAuthenticationResponse response) =>
            response.HandleRefreshResult(TimeProvider.System);
    }
}
