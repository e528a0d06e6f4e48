/*
 * Exposes the web client's authentication endpoints: password and OpenID login, OIDC token
 * refresh, logout, taking back a sitting, joining a transaction session, validating a sitting,
 * restoring a session and looking up required external credentials. Each handler captures the
 * HttpContext on the request thread, then blocks on an asynchronous call run through Task.Run.
 * Calls that create a session convert the result with the factory and a language. Calls that act
 * on an existing session go through Work, which loads it under its key's lock and writes it back.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Factories;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC.Authentication;
using System;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Extensions;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class AuthenticationStackService : BaseService
    {
        private readonly IWebAuthenticationService webAuthenticationService;
        private readonly IWebSharedSessionDtoFactory webSessionBaseFactory;

        public AuthenticationStackService(IWebAuthenticationService webAuthenticationService, IWebSharedSessionDtoFactory webSessionBaseFactory, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.webAuthenticationService = webAuthenticationService ?? throw new ArgumentNullException(nameof(webAuthenticationService));
            this.webSessionBaseFactory = webSessionBaseFactory ?? throw new ArgumentNullException(nameof(webSessionBaseFactory));
        }

        public WebSharedSessionDto Post(LoginRequest loginRequest)
        {
            // Read here, not inside the delegate, because HttpContext.Current belongs to the
            // request thread and the Task.Run delegate runs on a pool thread.
            var context = GetCurrentContext();
            // GetAwaiter().GetResult() blocks until login finishes and rethrows its exception
            // directly instead of wrapped in an AggregateException; DeviceId comes from the
            // DEVICE_ID header, everything else from the request body.
            var session = Task.Run(() => webAuthenticationService.LogIn(context, loginRequest.UserName, loginRequest.Password, loginRequest.BearerToken, loginRequest.Language, DeviceId, loginRequest.ExternalCredentials)).GetAwaiter().GetResult();

            return webSessionBaseFactory.CreateInstance(session, loginRequest.Language); //We can return the session because creation has converted to WebSharedSession so the data should be writable locally.
        }

        public WebSharedSessionDto Post(OpenIdLoginRequest loginRequest)
        {
            var oidcAuthenticationInfo = new SharedOpenIdAuthenticationInfo
            {
                IdentityToken = loginRequest.IdToken,
                AccessToken = loginRequest.AccessToken,
                RefreshToken = loginRequest.RefreshToken,
                UserName = loginRequest.UserName
            };

            var context = GetCurrentContext();
            var session = Task.Run(() => webAuthenticationService.LogInWithIdToken(context, oidcAuthenticationInfo, loginRequest.Language, DeviceId, loginRequest.ExternalCredentials)).GetAwaiter().GetResult();

            return webSessionBaseFactory.CreateInstance(session, loginRequest.Language); //We can return the session because creation has converted to WebSharedSession so the data should be writable locally.
        }

        public void Post(UpdateOidcTokensRequest updateRequest)
        {
            var oidcAuthenticationInfo = new SharedOpenIdAuthenticationInfo
            {
                IdentityToken = updateRequest.IdToken,
                AccessToken = updateRequest.AccessToken,
                RefreshToken = updateRequest.RefreshToken
            };

            // Unlike the login paths, this runs on the request thread inside Work, so the
            // refreshed tokens land in the session that Work then writes back to the cache.
            Work(GetCurrentContext(), session =>
            {
                webAuthenticationService.RefreshTokens(session, oidcAuthenticationInfo);
            });
        }

        public void Get(LogoutRequest logoutRequest)
        {
            var context = GetCurrentContext();
            // Work itself runs inside Task.Run, so the session lock is taken and released on the
            // pool thread while the request thread waits.
            Task.Run(() => Work(context, session => webAuthenticationService.LogOut(session))).GetAwaiter().GetResult();
        }

        public void Post(TakeBackSittingRequest takeBackRequest)
        {
            var context = GetCurrentContext();
            Task.Run(() => Work(context, session => webAuthenticationService.TakeBackSitting(session))).GetAwaiter().GetResult();
        }

        public WebSharedSessionDto Post(JoinTransactionSessionRequest joinSessionRequest)
        {
            var context = GetCurrentContext();
            // The language here comes from the Language header, not from the request body as in
            // the login handlers.
            var session = Task.Run(() => webAuthenticationService.JoinTransactionSession(context, joinSessionRequest.UserName, Language, DeviceId)).GetAwaiter().GetResult();

            return webSessionBaseFactory.CreateInstance(session, Language); //We can return the session because creation has converted to WebSharedSession so the data should be writable locally.
        }

        public void Get(ValidateSittingRequest request)
        {
            // The session is read directly rather than through Work, so no lock is taken and
            // nothing is written back after the sitting is checked against the SITTING_KEY header.
            var session = GetWebSession(GetCurrentContext());
            Task.Run(() => session.ValidateSitting(SittingKey)).GetAwaiter().GetResult();
        }

        public void Get(TakeBackSittingRequest takeBackRequest)
        {
            var context = GetCurrentContext();
            Task.Run(() => Work(context, session => webAuthenticationService.TakeBackSitting(session))).GetAwaiter().GetResult();
        }

        public WebSharedSessionDto Get(RestoreSessionRequest restoreSessionRequest)
        {
            var context = GetCurrentContext();
            // Every argument comes from request headers (User, Language, SITTING_KEY, DEVICE_ID);
            // the request object itself is not read.
            var session = Task.Run(() => webAuthenticationService.RestoreSession(context, User, Language, SittingKey, DeviceId)).GetAwaiter().GetResult();

            return webSessionBaseFactory.CreateInstance(session, Language); //We can return the session because creation has converted to WebSharedSession so the data should be writable locally.
        }

        public WebExternalCredentialsCollection Post(ExternalCredentialsRequest credentialsRequest)
        {
            var context = GetCurrentContext();
            var credentials = Task.Run(() => webAuthenticationService.GetRequiredExternalCredentials(context, credentialsRequest.UserName, DeviceId)).GetAwaiter().GetResult();

            // Only the credential list and the flag saying whether a Flow password is also needed
            // are copied into the view model.
            return new WebExternalCredentialsCollection
            {
                ExternalCredentials = credentials.ExternalCredentials,
                FlowPasswordRequired = credentials.FlowPasswordRequired
            };
        }
    }
}
