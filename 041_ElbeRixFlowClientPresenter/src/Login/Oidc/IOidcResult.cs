using System;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    /// <remarks>
    /// Represents the result of an openid connect authentication request.
    /// <para/>
    /// Identity Server 4 implements the OpenId connect protocol, and further information regarding its implementation can be found here:
    /// http://docs.identityserver.io/en/release/reference/client.html
    /// </remarks>
    public interface IOidcResult
    {
        /// <summary>
        /// Short-lived token sent with requests; renew it before AccessTokenExpiration using
        /// RefreshToken.
        /// </summary>
        string AccessToken { get; }
        DateTimeOffset AccessTokenExpiration { get; }
        string IdentityToken { get; }
        string RefreshToken { get; }
    }
}
