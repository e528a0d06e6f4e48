/*
 * Runs OIDC login, token refresh and logout through one client built from the configuration, and
 * also acts as that client's browser. When the library needs the user, it calls InvokeAsync, which
 * registers a callback on the listener and opens the start URL; the returned task completes only
 * when the listener reports the redirect response or a cancellation. If the client could not be
 * created, each operation returns its error result, or false for logout, without opening a
 * browser.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
   using System;
   using System.Linq;
   using System.Threading;
   using System.Threading.Tasks;
   using IdentityModel.OidcClient;
   using IdentityModel.OidcClient.Browser;
   using IdentityModel.Client;
   using Framework.Util;
   using Client.Presenter.Login.Oidc;
   using Client.Presenter.Shared;
   using Client.Presenter.Shared.Network;

   public class OidcLoginClient : IOidcLoginClient, IBrowser
   {
      private readonly IMaybe<OidcClient> _client;
      private readonly OidcConfiguration _config;
      private readonly IAuthenticationCallbackListener _callbackListener;
      private readonly ILoggingOutState _loggingOutState;

      public OidcLoginClient(OidcConfiguration config, string uri, Func<OidcClientOptions, IMaybe<OidcClient>> createClient, IAuthenticationCallbackListener callbackListener, ILoggingOutState loggingOutState)
      {
         _config = config;
         _callbackListener = callbackListener;
         _loggingOutState = loggingOutState;
         // One URI serves as both the login and the logout redirect, and Browser = this routes
         // every browser step through InvokeAsync.
         _client = createClient(new OidcClientOptions
         {
            Authority = config.AuthorityUrl,
            ClientId = config.ClientId,
            Scope = config.Scope,
            RedirectUri = uri,
            PostLogoutRedirectUri = uri,
            Browser = this,
            Policy = new Policy()
            {
               RequireAccessTokenHash = config.RequireAccessTokenHash,
               Discovery = new DiscoveryPolicy()
               {
                  ValidateEndpoints = config.ValidateDiscoveryEndpoints,
                  ValidateIssuerName = config.ValidateIssuerName
               }
            },
            LoadProfile = config.LoadProfile
         });
      }

      public async Task<OidcLoginAuthenticationResult> LoginAsync()
      {
         return await _client.Select(async client =>
         {
            var result = await client.LoginAsync(new LoginRequest
            {
               FrontChannelExtraParameters = new Parameters(_config.ExtraParams),
               BrowserDisplayMode = DisplayMode.Visible
            });
            // Error is an empty string whenever IsError is false, so an empty error means success.
            return new OidcLoginAuthenticationResult(result.User, result.AccessToken, result.IdentityToken, result.RefreshToken, result.AccessTokenExpiration, result.IsError ? result.Error : string.Empty);
         }).Otherwise(() => Task.FromResult(OidcLoginAuthenticationResult.ErrorResponse()));

      }

      public async Task<OidcRefreshAuthenticationResponse> RefreshAsync(string token)
      {
         return await _client.Select(async client =>
         {
            var result = await client.RefreshTokenAsync(token, new Parameters(_config.ExtraParams));
            return new OidcRefreshAuthenticationResponse(result.AccessToken, result.IdentityToken, result.RefreshToken, result.ExpiresIn, result.IsError ? result.Error : string.Empty);
         }).Otherwise(() => Task.FromResult(OidcRefreshAuthenticationResponse.ErrorResponse));
      }

      public async Task<bool> LogoutAsync(string token)
      {
         return await _client.Select(async client =>
         {
            // The flag is set before the logout request and is not reset here; it is set only when
            // a client exists.
            _loggingOutState.LoggingOut = true;
            var result = await client.LogoutAsync(new LogoutRequest
            {
               IdTokenHint = token,
               BrowserDisplayMode = DisplayMode.Visible
            });
            
            return !result.IsError;
         }).Otherwise(() => Task.FromResult(false));
      }

      public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = new CancellationToken())
      {
         var task = new TaskCompletionSource<BrowserResult>();
         // This replaces any earlier callback. Using TrySet means only the first report settles
         // the task, and a cancelled report leaves the returned task cancelled rather than
         // completed.
         _callbackListener.Callback = Actually.Yes<Action<AuthenticationCallbackResult>>(result =>
         {
            if (result.Cancelled)
            {
               task.TrySetCanceled();
               return;
            }
            task.TrySetResult(new BrowserResult()
            {
               Response = result.Response
            });
         });

         // The private-session setting comes from the configuration, so each server config decides
         // whether the browser shares state.
         _callbackListener.OpenBrowser(new OpenUrlInfo(options.StartUrl, _config.UsePrivateSession));

         return task.Task;
      }
   }
}
