/*
 * Turns user actions on the server connection and the login session into changes of the stored
 * application state, and returns a Response for each. Connect builds a client for an address,
 * makes contact and stores the contact through the state writer. The logout methods read the
 * current runtime session through the state reader and act on it. After Logout the state drops
 * back to holding only the server contact, and Disconnect clears it entirely.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    using Presenter.Login;
    using Presenter.Login.Oidc;
    using System.Diagnostics.CodeAnalysis;

    public class AppBridge : IAppSource
    {
        private readonly IApplicationStateReader _stateReader;
        private readonly IApplicationStateWriter _stateWriter;
        private readonly Func<FlowServerAddress, FlowClient> _clientFactory;
        private readonly Translations _translations;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly IExceptionCatcher _exceptionCatcher;
        private readonly IOidcLoginHandler _oidcLoginHandler;
        private readonly LoginConfigHandler _loginConfigHandler;
        private readonly IAuthenticationContainer<FlowSession> _authenticationContainer;
        private readonly UserLoggedInState _userLoggedInState;

        [SuppressMessage("ReSharper", "TooManyDependencies")]
        public AppBridge(
            Func<FlowServerAddress, FlowClient> clientFactory,
            IApplicationStateReader stateReader,
            IApplicationStateWriter stateWriter,
            Translations translations,
            IExceptionCaughtLogger exceptionCaughtLogger,
            IExceptionCatcher exceptionCatcher,
            IOidcLoginHandler oidcLoginHandler,
            LoginConfigHandler loginConfigHandler,
            IAuthenticationContainer<FlowSession> authenticationContainer,
            UserLoggedInState userLoggedInState
        )
        {
            _stateReader = stateReader;
            _stateWriter = stateWriter;
            _clientFactory = clientFactory;
            _translations = translations;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _exceptionCatcher = exceptionCatcher;
            _oidcLoginHandler = oidcLoginHandler;
            _loginConfigHandler = loginConfigHandler;
            _authenticationContainer = authenticationContainer;
            _userLoggedInState = userLoggedInState;
        }

        public async Task<Response> Connect(FlowServerAddress address)
        {
            // A new client is built for each call, so connecting again creates a fresh client
            // instead of reusing the stored one.
            var client = _clientFactory(address);
            var c = await Task.Run(() => client.MakeContact());
            if (c.IsSuccess)
            {
                var contact = c.Result;
                // Leftovers from earlier sessions are cleaned up before the contact is stored, so
                // the stored state never points at a contact that still carries old session data.
                await contact.CleanUpFromPreviousSessions();
                await _stateWriter.PutServerContact(contact);
                return Response.OK();
            }
            // On failure the stored state is left unchanged and the failure is turned into a
            // user-facing one using the current translations.
            return Response.Failure(c.Failure.ToFailure(_translations));
        }

        /// <summary>
        /// Replaces the state with an empty one and saves it, which drops any client, contact and
        /// session.
        /// </summary>
        public ValueTask Disconnect() => _stateWriter.PutNothing();

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public async Task<Response> LogoutOpenId()
        {
            // The OpenID logout call runs only if three checks pass: there is a session, its
            // server supports OpenID Connect login, and a non-empty identity token exists. If any
            // check fails, nothing happens and the result is still OK.
            if (_stateReader.ReadRuntimeSession().TryGetValue(out var session))
            {
                if (_loginConfigHandler.SupportsOpenIdConnectLogin(session.FlowSession.FlowServerContact))
                {
                    if (!String.IsNullOrEmpty(session.FlowSession.OpenIdAuthenticationInfo?.IdentityToken))
                    {
                        var oidcHandler = new OpenIdHandler(
                            _loginConfigHandler.GetOidcConfig(session.FlowSession.FlowServerContact));
                        await _oidcLoginHandler.Logout(
                            session.FlowSession.OpenIdAuthenticationInfo?.IdentityToken,
                            oidcHandler,
                            _exceptionCaughtLogger);
                    }
                }
            }
            return Response.OK();
        }

        public async Task<Response> Logout()
        {
            // Cached authentication is cleared first and unconditionally, so it is gone even when
            // there is no session or the server logout throws.
            _authenticationContainer.Clear();

            var session = _stateReader.ReadRuntimeSession();
            try
            {
                if (session.TryGetValue(out var s))
                {
                    // Preserve the now disposed client, Possible avoid server error seen on server:
                    // https://stackoverflow.com/questions/21506400/invalidoperationexception-was-unhandled-attempt-to-use-it-after-it-has-already
                    await _stateWriter.PutServerContact(s.FlowSession.FlowServerContact);
                    // Users of type On3P skip the server-side logout; the state is still reset to
                    // the bare server contact.
                    if (_userLoggedInState.UserType != UserType.On3P)
                    {
                        await s.LogOut();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, and the method still returns OK, so callers cannot tell
                // a failed server logout from a successful one.
                _exceptionCaughtLogger.Caught(e);
            }
            return Response.OK();
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public async Task<Response> TakeBackSession()
            => await _exceptionCatcher.RunAsync(async () =>
                {
                    if (_stateReader.ReadRuntimeSession().TryGetValue(out var session))
                    {
                        await session.TakeBackSitting();
                    }
                });

        /// <summary>
        /// Returns the installation name of the stored server contact, or "N/A" when no contact is
        /// stored.
        /// </summary>
        public string CurrentServerName()
            => _stateReader.ReadFlowServerContact()
                .Select(c => c.ServerInfo.InstallationName)
                .Otherwise("N/A");
    }
}
