/*
 * Coordinates sign-in for the connectors a workflow needs and keeps the results in the runtime
 * session. A run first refreshes stored authentications that are no longer valid and drops those
 * the refresh could not restore. It then asks the handler to authenticate every definition still
 * lacking a valid authentication, writing the session back after each stage. Definitions are
 * matched to session entries by connector instance name and converted definition type, and a flag
 * blocks overlapping runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Util;
using static ElbeRix.Flow.Client.Presenter.Impl.Execution.ClientAuthenticationDefinitionConverter;
using static ElbeRix.Flow.Client.Presenter.Shared.Authentication.AuthenticationStatus;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
        private readonly IExceptionCaughtLogger _caughtLogger;
        private readonly IApplicationStateReader _stateReader;
        private readonly IApplicationStateWriter _stateWriter;
        private readonly List<ClientAuthenticationDefinition> _authDefinitions;
        private readonly IAuthenticationHandler<SharedConnectorAuthenticationInfo> _handler;
        private readonly IAuthenticationCallbackListener _callbackListener;

        /// <summary>
        /// Set for the length of one Authenticate run; a second call that sees it returns Postponed
        /// instead of starting a parallel run.
        /// </summary>
        private bool _isAuthenticating;

        public AuthenticationService(
            IOnlinenessStatusProvider onlinenessStatusProvider,
            IExceptionCaughtLogger caughtLogger,
            IApplicationStateReader stateReader,
            IApplicationStateWriter stateWriter,
            List<ClientAuthenticationDefinition> authDefinitions,
            IAuthenticationHandler<SharedConnectorAuthenticationInfo> handler,
            IAuthenticationCallbackListener callbackListener)
        {
            _onlinenessStatusProvider = onlinenessStatusProvider;
            _caughtLogger = caughtLogger;
            _stateWriter = stateWriter;
            _stateReader = stateReader;
            _authDefinitions = authDefinitions;
            _handler = handler;
            _callbackListener = callbackListener;
        }

        public async Task<AuthenticationStatus> Authenticate(Action preAuthenticate, Action onComplete,
            Func<Exception, Task> onException)
        {
            // Checked before the try block, so a postponed call returns without reaching the
            // finally that would clear the flag owned by the running call.
            if (IsAuthenticating())
            {
                return Postponed;
            }

            try
            {
                _isAuthenticating = true;
                preAuthenticate();
                // Refresh must come first: it removes authentications that stayed invalid, so the
                // next step finds them missing and requests a fresh sign-in for them.
                await RefreshTokens();
                await Authenticate();
                onComplete();
                return Success;

            }
            catch (Exception e)
            {
                await HandleError(e, onException);
                return Failed;
            }
            finally
            {
                _isAuthenticating = false;
            }
        }

        /// <summary>
        /// Passes the exception to the caller's handler and only logs an exception thrown by that
        /// handler, so a failing handler does not escape Authenticate.
        /// </summary>
        private async Task HandleError(Exception ex, Func<Exception, Task> onException)
        {
            try
            {
                await onException(ex);
            }
            catch (Exception e)
            {
                _caughtLogger.Caught(e);
            }
        }

        private async Task Authenticate()
        {
            var authDefs = MissingAuthentication();
            var authInfos = await _handler.Authenticate(_callbackListener, authDefs);

            if (_stateReader.ReadRuntimeSession().TryGetValue(out var session) is false)
            {
                throw new Exception("Session unavailable");
            }

            foreach (var authInfo in authInfos)
            {
                session.FlowSession.AddAuthentication(authInfo);
            }

            // The session is written before the final check, so authentications gained here are
            // kept even when the check below throws.
            await _stateWriter.PutSession(session);

            // Every configured definition must now hold a valid authentication; if two connectors
            // are required and the handler returned info for only one, this throws and the caller
            // gets Failed.
            if (_authDefinitions.Any(auth => session.FlowSession.HasValidAuthentication(auth.ConnectorInstanceName, auth.AuthenticationDefinitionType.Convert()) is false))
            {
                throw new Exception("Missing an authentication to start the workflow.");
            }
        }

        private async Task RefreshTokens()
        {
            var refreshAuths = GetAuthenticationsToRefresh();

            // With nothing to refresh, or no session, the step ends without calling the handler or
            // writing state.
            if (refreshAuths.Any() is false || _stateReader.ReadRuntimeSession().TryGetValue(out var session) is false)
            {
                return;
            }

            var authInfos = await _handler.Refresh(refreshAuths);

            foreach (var authInfo in authInfos)
            {
                session.FlowSession.AddAuthentication(authInfo);
            }

            // Removes, by connector instance name, each definition the refresh did not make valid,
            // so MissingAuthentication later selects it for full authentication.
            foreach (var auth in _authDefinitions.Where(auth => session.FlowSession.HasValidAuthentication(auth.ConnectorInstanceName, auth.AuthenticationDefinitionType.Convert()) is false))
            {
                session.FlowSession.RemoveAuthentication(auth.ConnectorInstanceName);
            }

            await _stateWriter.PutSession(session);

        }

        /// <summary>
        /// Definitions without a valid authentication in the current session, or an empty list when
        /// there is no session; the Where is lazy and runs when the handler enumerates it.
        /// </summary>
        private IEnumerable<ClientAuthenticationDefinition> MissingAuthentication()
        {
            return _stateReader.ReadRuntimeSession().Match(
                s => _authDefinitions.Where(auth => !s.FlowSession.HasValidAuthentication(auth.ConnectorInstanceName, auth.AuthenticationDefinitionType.Convert())),
                () => new List<ClientAuthenticationDefinition>()
            );
        }

        /// <summary>
        /// Selects definitions that have an authentication but not a valid one, pairing each with
        /// its stored info looked up by connector instance name; with no session, an empty list.
        /// </summary>
        private IEnumerable<RefreshAuthentication<SharedConnectorAuthenticationInfo>> GetAuthenticationsToRefresh()
        {
            return _stateReader.ReadRuntimeSession().Match(
                s => _authDefinitions.Where(auth => s.FlowSession.HasAuthentication(auth.ConnectorInstanceName, auth.AuthenticationDefinitionType.Convert()))
                    .Where(auth => s.FlowSession.HasValidAuthentication(auth.ConnectorInstanceName, auth.AuthenticationDefinitionType.Convert()) is false)
                    .Select(auth => new RefreshAuthentication<SharedConnectorAuthenticationInfo>()
                        {AuthenticationDefinition = auth, AuthenticationInfo = s.FlowSession.GetAuthenticationInfoOrNull(auth.ConnectorInstanceName)}),
                () => new List<RefreshAuthentication<SharedConnectorAuthenticationInfo>>()
            );
        }

        /// <summary>
        /// True only when online, a session exists and at least one definition lacks a valid
        /// authentication; offline or without a session it returns false.
        /// </summary>
        public bool RequiresAuthentication()
        {
            return _onlinenessStatusProvider.IsOnline() &&
                   _stateReader.ReadRuntimeSession().Match(
                       s => _authDefinitions.Any(ad =>
                           !s.FlowSession.HasValidAuthentication(ad.ConnectorInstanceName,
                               ad.AuthenticationDefinitionType.Convert())),
                       () => false);
        }

        private bool IsAuthenticating() => _isAuthenticating;
    }
}
