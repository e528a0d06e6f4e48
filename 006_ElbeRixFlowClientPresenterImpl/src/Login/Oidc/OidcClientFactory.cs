/*
 * Builds OIDC login clients for a given configuration, handing each one the shared callback URL,
 * callback listener and logging-out state, together with a creator that wraps the injected client
 * constructor.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
   using IdentityModel.OidcClient;
   using Framework.Util;
   using Client.Presenter.Login.Oidc;
   using Client.Presenter.Shared;
   using Client.Presenter.Shared.Network;
   
   using System;

   public class OidcClientFactory : IOidcClientFactory
   {
      private readonly Func<OidcClientOptions, OidcClient> _createClient;
      private readonly string _callbackUrl;
      private readonly IAuthenticationCallbackListener _callbackListener;
      private readonly ILoggingOutState _loggingOutState;
      
      public OidcClientFactory(Func<OidcClientOptions, OidcClient> createClient, string callbackUrl, IAuthenticationCallbackListener callbackListener, ILoggingOutState loggingOutState)
      {
         _createClient = createClient;
         _callbackUrl = callbackUrl;
         _callbackListener = callbackListener;
         _loggingOutState = loggingOutState;
      }

      public IOidcLoginClient CreateClient(OidcConfiguration configuration)
      {
         return new OidcLoginClient(
            configuration,
            _callbackUrl,
            TryCreateOidcClient, 
            _callbackListener, 
            _loggingOutState);
      }
      
      /// <summary>
      /// Any exception from the constructor becomes none, so a bad configuration yields a login
      /// client whose login, refresh and logout calls return their error results instead of
      /// throwing.
      /// </summary>
      private IMaybe<OidcClient> TryCreateOidcClient(OidcClientOptions options)
      {
         try
         {
            return _createClient(options).ToSome();
         }
         catch
         {
            return Actually.No<OidcClient>();
         }
      }
   }
}
