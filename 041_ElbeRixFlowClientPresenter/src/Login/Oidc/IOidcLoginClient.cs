/*
 * Asynchronous OpenID Connect calls: login, refresh with a token and logout with a token.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    public interface IOidcLoginClient
    {
        Task<OidcLoginAuthenticationResult> LoginAsync();
        Task<OidcRefreshAuthenticationResponse> RefreshAsync(string token);
        Task<bool> LogoutAsync(string token);
    }
}
