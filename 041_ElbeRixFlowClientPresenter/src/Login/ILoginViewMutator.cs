/*
 * Asynchronous login steps whose outcome type the caller chooses through TResult; Disconnect and
 * UpdateDeviceToken return no value.
 */
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface ILoginViewMutator<TResult>
    {
        /// <summary>
        /// Takes the same IOidcHandler that IOidcLoginHandler.Authenticate expects, together with
        /// the login handler.
        /// </summary>
        Task<TResult> OidcLogIn(IOidcLoginHandler loginHandler, IOidcHandler handler);
        Task<TResult> CheckRequiredExternalCredentials(string userId, LoginType type);
        Task<TResult> LogInOidc(string token, IEnumerable<CredentialEntry> credentialEntries);
        /// <summary>
        /// Credential entries go with a user id here and with a token in LogInOidc.
        /// </summary>
        Task<TResult> LogIn(string userId, IEnumerable<CredentialEntry> credentialEntries, string bearer = "");
        Task Disconnect();
        Task UpdateDeviceToken();
    }
}
