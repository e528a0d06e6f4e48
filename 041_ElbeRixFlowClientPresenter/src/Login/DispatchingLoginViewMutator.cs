/*
 * Adapts a login mutator that returns Response into one that returns CommandResult, passing each
 * awaited Response through the error dispatcher. Disconnect and UpdateDeviceToken return a plain
 * Task, so they are forwarded as they are, with no dispatching.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class DispatchingLoginViewMutator : ILoginViewMutator<CommandResult>
    {
        private readonly IErrorDispatcher _dispatcher;
        private readonly ILoginViewMutator<Response> _inner;

        public DispatchingLoginViewMutator(ILoginViewMutator<Response> inner, IErrorDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _inner = inner;
        }

        public async Task<CommandResult> CheckRequiredExternalCredentials(string userId, LoginType type)
        {
            return await Dispatch(_inner.CheckRequiredExternalCredentials(userId, type));
        }

        public Task Disconnect()
        {
            return _inner.Disconnect();
        }

        public Task UpdateDeviceToken()
        {
            return _inner.UpdateDeviceToken();
        }

        /// <summary>
        /// The bearer default is forwarded unchanged, so callers that omit it send an empty string
        /// to the inner mutator.
        /// </summary>
        public async Task<CommandResult> LogIn(string userId, IEnumerable<CredentialEntry> credentialEntries, string bearer = "")
        {
            return await Dispatch(_inner.LogIn(userId, credentialEntries, bearer));
        }

        public async Task<CommandResult> LogInOidc(string token, IEnumerable<CredentialEntry> credentialEntries)
        {
            return await Dispatch(_inner.LogInOidc(token, credentialEntries));
        }

        public async Task<CommandResult> OidcLogIn(IOidcLoginHandler loginHandler, IOidcHandler handler)
        {
            return await Dispatch(_inner.OidcLogIn(loginHandler, handler));
        }

        /// <summary>
        /// Every Response-returning member goes through this one step, so error handling lives in
        /// one place. The CommandResult is whatever DispatchOnError returns for the awaited
        /// Response.
        /// </summary>
        private async Task<CommandResult> Dispatch(Task<Response> task)
        {
            return await task.Select(_dispatcher.DispatchOnError);
        }
    }
}
