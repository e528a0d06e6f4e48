using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
    /// <summary>
    /// OpenID Connect sign-in, refresh and sign-out with the server's configuration, through the
    /// client the factory makes for it (the browser flow runs in the client).
    /// </summary>
    public class OidcLoginHandler : IOidcLoginHandler
    {
        private readonly Func<IOidcClientFactory> _clientFactory;

        public OidcLoginHandler(Func<IOidcClientFactory> clientFactory)
        {
            _clientFactory = clientFactory;
        }

        public async Task<IEither<OidcLoginResult, OidcLoginFailure>> Authenticate(IOidcHandler handler)
        {
            if (!handler.GetConfig().TryGetValue(out var configuration))
            {
                return new Either<OidcLoginResult, OidcLoginFailure>(new OidcLoginFailure("The server offers no OpenID Connect configuration."));
            }

            var result = await _clientFactory().CreateClient(configuration).LoginAsync();
            if (result.IsError())
            {
                return new Either<OidcLoginResult, OidcLoginFailure>(new OidcLoginFailure(result.Error));
            }

            var userName = handler.GetUsernameClaim(result.User.Claims.ToList());
            return new Either<OidcLoginResult, OidcLoginFailure>(new OidcLoginResult(userName, result.AccessToken, result.AccessTokenExpiration,
                result.IdentityToken, result.RefreshToken));
        }

        public async Task Logout(string token, IOidcHandler handler, IExceptionCaughtLogger exceptionCaughtLogger)
        {
            try
            {
                if (handler.GetConfig().TryGetValue(out var configuration))
                {
                    await _clientFactory().CreateClient(configuration).LogoutAsync(token);
                }
            }
            catch (Exception e)
            {
                exceptionCaughtLogger.Caught(e);
            }
        }

        public IEither<OidcRefreshResult, OidcLoginFailure> HandleRefreshResult(OidcRefreshAuthenticationResponse response) =>
            response.HandleRefreshResult(TimeProvider.System);
    }
}
