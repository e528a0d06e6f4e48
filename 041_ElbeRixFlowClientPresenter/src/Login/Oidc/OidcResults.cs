namespace ElbeRix.Flow.Client.Presenter.Login.Oidc;

/// <summary>
/// The user and tokens of a successful OpenID Connect sign-in.
/// </summary>
public record OidcLoginResult(
    string UserName,
    string AccessToken,
    DateTimeOffset AccessTokenExpiration,
    string IdentityToken,
    string RefreshToken);

/// <summary>
/// The tokens of a successful refresh; the access token expires at AccessTokenExpiration.
/// </summary>
public record OidcRefreshResult(
    string AccessToken,
    DateTimeOffset AccessTokenExpiration,
    string IdentityToken,
    string RefreshToken);

/// <summary>
/// The answer of the identity provider to a refresh; an empty Error means success.
/// </summary>
public record OidcRefreshAuthenticationResponse(
    string AccessToken,
    string IdentityToken,
    string RefreshToken,
    int ExpiresIn,
    string Error)
{
    public static OidcRefreshAuthenticationResponse ErrorResponse { get; } =
        new(null, null, null, 0, "No OpenID Connect client");

    public bool IsError() => !string.IsNullOrEmpty(Error);
}
