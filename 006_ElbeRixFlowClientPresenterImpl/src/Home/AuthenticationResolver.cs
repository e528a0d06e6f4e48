/*
 * Decides whether a workflow or offline download may proceed by building an AuthenticationService
 * from a list of client authentication definitions and running it. The definitions come from a
 * workflow header's seed or run-time list, or from a suitcase. Each call builds a new service,
 * sharing only the injected dependencies, and turns the outcome into a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Impl.Authentication;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
 
namespace ElbeRix.Flow.Client.Presenter.Impl.Home
{
    

    public class AuthenticationResolver : IAuthenticationResolver
    {
        private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
        private readonly IExceptionCaughtLogger _caughtLogger;
        private readonly IApplicationStateReader _stateReader;
        private readonly IApplicationStateWriter _stateWriter;
        private readonly IAuthenticationHandler<SharedConnectorAuthenticationInfo> _handler;
        private readonly IAuthenticationCallbackListener _callbackListener;

        public AuthenticationResolver(IOnlinenessStatusProvider onlinenessStatusProvider,
            IExceptionCaughtLogger caughtLogger, IApplicationStateReader stateReader,
            IApplicationStateWriter stateWriter, IAuthenticationHandler<SharedConnectorAuthenticationInfo> handler,
            IAuthenticationCallbackListener callbackListener)
        {
            _onlinenessStatusProvider = onlinenessStatusProvider;
            _caughtLogger = caughtLogger;
            _stateReader = stateReader;
            _stateWriter = stateWriter;
            _handler = handler;
            _callbackListener = callbackListener;
        }

        /// <summary>
        /// Seed and run-time resolution pass a no-op error callback, so an authentication error
        /// only shows up as a false result.
        /// </summary>
        public async Task<bool> ResolveSeedAuthentication(SharedWorkflowHeader header) => await ResolveAuthentication(GetAuthenticationService(header.SeedAuthenticationDefinitions), Fun.Nop<Exception>);

        public async Task<bool> ResolveRunTimeAuthentication(SharedWorkflowHeader header) => await ResolveAuthentication(GetAuthenticationService(header.RunTimeAuthenticationDefinitions), Fun.Nop<Exception>);

        /// <summary>
        /// Offline download is the only path that forwards errors, through the caller's onError
        /// callback.
        /// </summary>
        public async Task<bool> ResolveOfflineDownloadAuthentication(SharedSuitcase suitcase, Action<Exception> onError) => await ResolveAuthentication(GetAuthenticationService(suitcase.AuthenticationDefinitions), onError);

        private async Task<bool> ResolveAuthentication(IAuthenticationService service, Action<Exception> onError)
        {
            // When the service reports that no authentication is required, the result is true and
            // Authenticate is never called.
            if (!service.RequiresAuthentication())
            {
                return true;
            }

            // Only AuthenticationStatus.Success maps to true; every other status returns false.
            return await service.Authenticate(Fun.Nop, Fun.Nop, ex =>
            {
                // The null-conditional call lets a caller pass a null onError without causing an
                // exception here.
                onError?.Invoke(ex);
                return Task.CompletedTask;
            }) == AuthenticationStatus.Success;
        }

        private IAuthenticationService GetAuthenticationService(IEnumerable<SharedClientAuthenticationDefinition> authenticationDefinitions)
        {
            // A null definition list becomes empty, so the service is still built, just with no
            // definitions.
            authenticationDefinitions ??= Enumerable.Empty<SharedClientAuthenticationDefinition>();

            // The definitions are converted and materialised with ToList before the service is
            // built, so conversion happens once per call.
            return new AuthenticationService(
                _onlinenessStatusProvider,
                _caughtLogger,
                _stateReader,
                _stateWriter,
                authenticationDefinitions.Select(ad => ClientAuthenticationDefinitionConverter.Convert(ad)).ToList(),
                _handler,
                _callbackListener);
        }
    }
}
