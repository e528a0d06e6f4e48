/*
 * Carries the outcome of an OIDC sign-in: the user principal, the tokens, the access-token expiry
 * and an error text. A result counts as failed whenever Error is non-empty.
 */
using System;
using System.Security.Claims;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    public class OidcLoginAuthenticationResult
    {
        public OidcLoginAuthenticationResult(ClaimsPrincipal user, string accessToken, string identityToken, string refreshToken, DateTimeOffset accessTokenExpiration, string error = "")
        {
            User = user;
            AccessToken = accessToken;
            IdentityToken = identityToken;
            RefreshToken = refreshToken;
            AccessTokenExpiration = accessTokenExpiration;
            Error = error;
        }

        public ClaimsPrincipal User { get; }
        public string AccessToken { get; }
        public string IdentityToken { get; }
        public string RefreshToken { get; }
        public DateTimeOffset AccessTokenExpiration { get; }

        public string Error { get; }

        public bool IsError()
        {
            // A null or empty error means success, so the default argument of an empty string
            // marks a normal result.
            return !string.IsNullOrEmpty(Error);
        }
        
        public static OidcLoginAuthenticationResult ErrorResponse()
        {
            // Builds a failed result with an empty principal, empty tokens and the default expiry;
            // its fixed message makes IsError true.
            return new OidcLoginAuthenticationResult(new ClaimsPrincipal(), string.Empty, string.Empty, string.Empty, default(DateTimeOffset), "No authority configured.");
        }
    }
}
