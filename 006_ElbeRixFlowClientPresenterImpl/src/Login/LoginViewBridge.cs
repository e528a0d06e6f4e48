/*
 * Connects the login view to one server: it asks which credentials a user must enter and caches
 * the answer per user id, then starts a session from a password and credentials, a stored sitting
 * key, or an OpenID token. Every new session goes through PutSession, which stores it in the
 * authentication container and then in application state. OpenID login takes two calls in order:
 * OidcLogIn runs the interactive sign-in and keeps its tokens, and LogInOidc later attaches those
 * tokens to the session it starts and then drops them. Capability queries hand the server to
 * LoginConfigHandler.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl.Login
{
   using ElbeRix.Flow.Communication.DC.Authentication;
   
   using System.Linq;
   
   using System;
   using System.Collections.Generic;
   using System.Threading.Tasks;
   using Framework.Util;
   using Flow.Strings;
   using Client.Runtime;
   using Client.Presenter.Login;
   using Client.Presenter.Login.Oidc;
   using Client.Presenter.Notification;
   using Client.Presenter.Shared;
   using Client.Presenter.Shared.ErrorHandling;
   using Client.Presenter.Shared.Network;
   using Client.Presenter.Values;
   
   using Continuation = Client.Presenter.Login.ILoginViewMutator<Client.Presenter.Shared.ErrorHandling.Response>;
   
   public class LoginViewBridge : Bridge, ILoginViewQuerist, Continuation
   {
      /// <summary>
      /// Filled by CheckRequiredExternalCredentials and read back by RequiredCredentialsFor, keyed
      /// by the user id passed to each.
      /// </summary>
      private readonly ReuseProxy<string, RequiredCredentialCollection> _requiredCredentials = new ReuseProxy<string, RequiredCredentialCollection>();
      
      private readonly IApplicationStateWriter _stateWriter;
      private readonly FlowServerContact _server;
      private readonly IAppSource _appSource;
      private readonly Action<string> _clearServerContactMemory;
      private readonly IAuthenticationContainer<FlowSession> _authenticationContainer;
      private readonly LoginConfigHandler _loginConfigHandler;
      private readonly IPushTokenService _pushTokenService;
      /// <summary>
      /// Holds the successful outcome of the last OidcLogIn until LogInOidc consumes it; it is
      /// reset at the start of every OidcLogIn, so a failed or throwing attempt leaves none.
      /// </summary>
      private IMaybe<OidcLoginResult> _oidcLoginResult = Actually.No<OidcLoginResult>();

      public LoginViewBridge(IApplicationStateWriter stateWriter, FlowServerContact server, LoginConfigHandler loginConfigHandler, IPushTokenService pushTokenService, IExceptionCatcher exceptionCatcher, IAppSource appSource, Action<string> clearServerContactMemory, IAuthenticationContainer<FlowSession> authenticationContainer)
         : base(exceptionCatcher)
      {
         _stateWriter = stateWriter;
         _server = server;
         _loginConfigHandler = loginConfigHandler;
         _pushTokenService = pushTokenService;
         _appSource = appSource;
         _clearServerContactMemory = clearServerContactMemory;
         _authenticationContainer = authenticationContainer;
      }
      
      /// <summary>
      /// True from server version 6.12 on: 6.11 gives false, while 6.12 and 7.0 give true.
      /// </summary>
      private bool SupportsOpenIdExternalCredentials => _server.ServerInfo.NcAssemblyVersion.Major > 6 || (_server.ServerInfo.NcAssemblyVersion.Major == 6 && _server.ServerInfo.NcAssemblyVersion.Minor >= 12);

      public Task<Response> CheckRequiredExternalCredentials(string userId, LoginType type)
      {
         return AsyncTask(async () =>
         {
            // For OpenID logins on older servers the lookup is skipped, and nothing is stored for
            // this user.
            if (type == LoginType.OpenIdLogin && !SupportsOpenIdExternalCredentials) return;

            var requiredCredentials = CreateRequiredCredentialCollection(await _server.GetRequiredExternalCredentials(userId));
            
            _requiredCredentials.Put(userId, requiredCredentials);
         });
      }

      private RequiredCredentialCollection CreateRequiredCredentialCollection(SharedRequiredCredentialCollection dto)
      {
         // ToEnumerable turns the optional "Flow" entry into zero or one items, so it comes first
         // only when the server requires a Flow password, followed by one entry per external
         // credential.
         return new RequiredCredentialCollection(CreateFlowCredential(dto).ToEnumerable().Concat(dto.ExternalCredentials.Select(CreateRequiredCredential)));
      }

      private RequiredCredential CreateRequiredCredential(SharedExternalCredential dto)
      {
         return new RequiredCredential(dto.Domain, dto.UserName);
      }
      
      private IMaybe<RequiredCredential> CreateFlowCredential(SharedRequiredCredentialCollection dto)
      {
         // The "Flow" name is the marker LogIn uses to tell the server password apart from
         // external credentials.
         return Actually.If(dto.FlowPasswordRequired).Then(() => 
            new RequiredCredential("Flow", string.Empty));
      }

      private SharedExternalCredential CreateCredentialDto(CredentialEntry entry)
      {
         return new SharedExternalCredential
         {
            Domain = entry.Credential.SystemName,
            Password = entry.Password,
            UserName = entry.Credential.UserName
         };
      }

      public Task<Response> LogIn(string userId, IEnumerable<CredentialEntry> credentialEntries, string bearer = "")
      {
         return AsyncTask(async () =>
         {
            // Only the first entry named "Flow" supplies the password, and an empty one is sent if
            // there is none; every other entry goes to the server as an external credential.
            string flowPassword = credentialEntries.FirstOrNone(c => c.Credential.SystemName == "Flow").Select(c => c.Password).Otherwise(string.Empty);
            
            var session = await _server.StartSession(userId, flowPassword, credentialEntries.Where(c => c.Credential.SystemName != "Flow").Select(CreateCredentialDto), bearer);
                  
            await PutSession(session);
         });
      }

      public Task<Response> RestoreSession(Guid sittingKey)
      {
         return AsyncTask(async () =>
         {
            // The sitting key is sent in its default string form, for example
            // "a1b2c3d4-0000-0000-0000-000000000000".
            var session = await _server.RestoreSession(sittingKey.ToString());
            await PutSession(session);
         });
      }

      private async ValueTask PutSession(FlowSession session)
      {
         // The session is persisted before the runtime session is built, so it is already stored
         // even if building or writing application state then fails.
         _authenticationContainer.Persist(session);
         await _stateWriter.PutSession(await RuntimeSession.Create(session));
      }

      public IMaybe<RequiredCredentialCollection> RequiredCredentialsFor(string userId)
      {
         return _requiredCredentials.Get(userId);
      }

      public bool SupportsAzureLogin()
      {
         return _loginConfigHandler.SupportsAzureLogin(_server);
      }
      
      public bool SupportsOpenIdConnectLogin()
      {
         return _loginConfigHandler.SupportsOpenIdConnectLogin(_server);
      }

      public bool SupportsNormalLogin()
      {
         return _loginConfigHandler.SupportsNormalLogin(_server);
      }
      
      public string ServerName()
      {
         return _server.ServerInfo.InstallationName;
      }
      
      public FlowServerAddress ServerAddress()
      {
         return new FlowServerAddress(_server.FlowClient.ServerAddress);
      }

      public async Task Disconnect()
      {
         // The null-conditional call lets the bridge run without a memory-clearing callback; the
         // app source still disconnects.
         _clearServerContactMemory?.Invoke(_server.FlowClient.ServerAddress);
         await _appSource.Disconnect();
      }

      public Task UpdateDeviceToken()
      {
         return AsyncTask(() => _pushTokenService.TryUpdateDeviceToken());
      }

      public IMaybe<OidcConfiguration> GetOidcConfig()
      {
         return _loginConfigHandler.GetOidcConfig(_server);
      }

      public async Task<Response> OidcLogIn(IOidcLoginHandler loginHandler, IOidcHandler handler)
      {
         // Cleared before authenticating, so an exception from Authenticate leaves no stale tokens
         // for LogInOidc.
         _oidcLoginResult = Actually.No<OidcLoginResult>();

         var result = await loginHandler.Authenticate(handler);
         // Left holds the success value; a failure yields none.
         _oidcLoginResult = result.Left();
         return result.Match(
            success => Response.OK(),
            failure => Response.Failure(new Failure(new ErrorMessageConsequence(new Exception(failure.ErrorMessage))))
            );
      }

      public IMaybe<OidcLoginResult> GetOidcLoginResult()
      {
         return _oidcLoginResult;
      }
      
      public Task<Response> LogInOidc(string token, IEnumerable<CredentialEntry> credentialEntries)
      {
         return AsyncTask(async () =>
         {
            // From 6.12 on, the credential entries are sent along with the token; older servers
            // get only the token, and the entries are ignored.
            var session = SupportsOpenIdExternalCredentials ? await _server.StartSessionWithOpenIdAndExternalCredentials(token, credentialEntries.Select(CreateCredentialDto)) : await _server.StartSessionWithOpenId(token);

            // Tokens from an earlier OidcLogIn are attached to this session and then cleared, so
            // they are used only once; without that call, the session carries no OpenID details.
            _oidcLoginResult.IfSome(result =>
            {
               session.SetOpenIdAuthenticationInfo(new SharedOpenIdAuthenticationInfo
               {
                  AccessToken = result.AccessToken,
                  RefreshToken = result.RefreshToken,
                  IdentityToken = result.IdentityToken,
                  AccessTokenExpiration = result.AccessTokenExpiration,
                  UserName = result.UserName
               });
               
               _oidcLoginResult = Actually.No<OidcLoginResult>();
            });
            
            await PutSession(session);
         });
      }
   }
}
