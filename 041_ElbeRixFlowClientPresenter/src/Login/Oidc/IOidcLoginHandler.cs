/*
 * Turns OIDC calls into success-or-failure results: Authenticate and HandleRefreshResult return an
 * IEither with an OidcLoginFailure on the failing side.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    public interface IOidcLoginHandler
    {
        Task Logout(
            string token, 
            IOidcHandler handler, 
            IExceptionCaughtLogger exceptionCaughtLogger);
		Task<IEither<OidcLoginResult, OidcLoginFailure>> Authenticate(IOidcHandler handler);
		/// <summary>
		/// Synchronous; it takes the OidcRefreshAuthenticationResponse type that
		/// IOidcLoginClient.RefreshAsync produces.
		/// </summary>
		IEither<OidcRefreshResult, OidcLoginFailure> HandleRefreshResult(OidcRefreshAuthenticationResponse response);
    }
}
