using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    /// <summary>
    /// Runs a fresh OIDC login and returns either a login result or a failure.
    /// </summary>
    public interface IReAuthenticator
    {
        /// <summary>
        /// Performs a new login.
        /// </summary>
        /// <param name="config">used to perform authentication and get result</param>
        Task<IEither<OidcLoginResult, OidcLoginFailure>> Authenticate(OidcConfiguration config);
    }
}
