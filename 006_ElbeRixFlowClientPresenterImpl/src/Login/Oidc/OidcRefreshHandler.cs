/*
 * Keeps the current runtime session's OpenID access token usable before network calls. If the
 * token has expired, it first tries a refresh-token grant and then falls back to full
 * re-authentication. Each success updates the session's authentication info and persists the
 * session through the write delegate. A single-slot semaphore serialises the expiry check and
 * renewal, so concurrent callers don't refresh the same token twice.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Util;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
    public class OidcRefreshHandler : IOidcRefreshHandler
    {
        private readonly Func<IMaybe<RuntimeSession>> _funcSession;
        private readonly Func<RuntimeSession, ValueTask> _writeSession;
        private readonly IOidcLoginHandler _loginHandler;
        private readonly LoginConfigHandler _configHandler;
        private readonly IOidcClientFactory _oidcClientFactory;
        private readonly IReAuthenticator _reAuthenticator;
        /// <summary>
        /// Count 1, max 1: only one caller at a time runs the expiry check and renewal.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        public OidcRefreshHandler(Func<IMaybe<RuntimeSession>> funcSession, Func<RuntimeSession, ValueTask> writeSession, IOidcLoginHandler loginHandler, LoginConfigHandler configHandler, IOidcClientFactory oidcClientFactory, IReAuthenticator reAuthenticator)
        {
            _funcSession = funcSession;
            _writeSession = writeSession;
            _loginHandler = loginHandler;
            _configHandler = configHandler;
            _oidcClientFactory = oidcClientFactory;
            _reAuthenticator = reAuthenticator;
        }


        public async Task<bool> GetOrRefreshTokenAsync()
        {
            // With no session there is nothing to refresh, so the result is true.
            if (!_funcSession().TryGetValue(out var session))
            {
                return true;
            }

            // A session that doesn't use OpenID needs no token handling and also counts as
            // success.
            if (session.FlowSession.OpenIdAuthenticationInfo == null)
            {
                return true;
            }

            try
            {
                await _semaphoreSlim.WaitAsync();
                // Expiry is checked after taking the lock, so a caller that waited behind a
                // successful refresh sees the new expiration and returns without another network
                // call.
                if (session.FlowSession.OpenIdAuthenticationInfo.AccessTokenExpiration > DateTime.Now)
                {
                    return true;
                }

                // If no OIDC configuration exists for the session's server contact, the token is
                // left as is and true is returned.
                if (!_configHandler.GetOidcConfig(session.FlowSession.FlowServerContact).TryGetValue(out var configuration))
                {
                    return true;
                }

                // A failed refresh, including one with no refresh token, falls through to
                // re-authentication.
                if (await TryRefreshTokenAsync(session.FlowSession, configuration))
                {
                    return true;
                }

                return await ReAuthenticate(session.FlowSession, configuration);
            }
            finally
            {
                // Releasing in finally frees the slot on every early return and when refresh or
                // re-authentication throws.
                _semaphoreSlim.Release();
            }

        }
        private async Task<bool> TryRefreshTokenAsync(IFlowSession session, OidcConfiguration config)
        {
            // False here means "refresh not possible", which sends the caller on to
            // re-authentication.
            if (session == null || string.IsNullOrEmpty(session.OpenIdAuthenticationInfo?.RefreshToken))
            {
                return false;
            }
            var client = _oidcClientFactory.CreateClient(config);
            var result = await client.RefreshAsync(session.OpenIdAuthenticationInfo.RefreshToken);

            // HandleRefreshResult sorts the raw refresh result into success or failure; failure
            // gives false without touching the session.
            return await _loginHandler.HandleRefreshResult(result).Match(
                async success => { session.SetOpenIdAuthenticationInfo(new SharedOpenIdAuthenticationInfo
                {
                    AccessToken = success.AccessToken,
                    RefreshToken = success.RefreshToken,
                    IdentityToken = success.IdentityToken,
                    AccessTokenExpiration = success.AccessTokenExpiration,
                    UserName = session.OpenIdAuthenticationInfo.UserName
                }); 
                            // The new tokens are set on the session first and then persisted, so
                            // the stored session matches memory; the user name is carried over
                            // from the old info.
                            await _writeSession(await RuntimeSession.Create(session));
                    return true; },
                failure => { return Task.FromResult(false); });
        }

        /// <summary>
        /// Full login through the re-authenticator; any failure result yields false.
        /// </summary>
        private async Task<bool> ReAuthenticate(IFlowSession session, OidcConfiguration configuration) => await (await _reAuthenticator.Authenticate(configuration)).Match(
            async success =>
            {
                // If a different user signed in, the result is rejected and the existing session
                // stays unchanged.
                if (session.OpenIdAuthenticationInfo.UserName != success.UserName)
                {
                    return false;
                }

                session.SetOpenIdAuthenticationInfo(new SharedOpenIdAuthenticationInfo
                {
                    AccessToken = success.AccessToken,
                    RefreshToken = success.RefreshToken,
                    IdentityToken = success.IdentityToken,
                    AccessTokenExpiration = success.AccessTokenExpiration,
                    UserName = session.OpenIdAuthenticationInfo.UserName
                });
                // Persists the session only after confirming the same user and setting the new
                // tokens.
                await _writeSession(await RuntimeSession.Create(session));
                return true;
            },
            _ => Task.FromResult(false)
        );
    }
}
