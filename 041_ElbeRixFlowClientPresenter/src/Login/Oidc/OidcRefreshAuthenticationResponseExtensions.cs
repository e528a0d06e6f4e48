/*
 * Turns an OIDC refresh response into either a refresh result or a login failure. It checks for an
 * error first, then for missing tokens.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc;

public static class OidcRefreshAuthenticationResponseExtensions
{
  public static IEither<OidcRefreshResult, OidcLoginFailure> HandleRefreshResult(
    this OidcRefreshAuthenticationResponse response,
    TimeProvider timeProvider)
  {
    if (response.IsError())
    {
      return new Either<OidcRefreshResult, OidcLoginFailure>(new OidcLoginFailure(response.Error, false));
    }

    // This fails only when both tokens are null or empty, so one token alone is enough to succeed.
    if (string.IsNullOrEmpty(response.AccessToken) && string.IsNullOrEmpty(response.IdentityToken))
    {
      return new Either<OidcRefreshResult, OidcLoginFailure>(new OidcLoginFailure(
        "Access or Identity token is missing", false));
    }

    // Expiry is local now plus ExpiresIn seconds, so 3600 gives one hour from now. The refresh
    // token is passed on without checks.
    return new Either<OidcRefreshResult, OidcLoginFailure>(new OidcRefreshResult(response.AccessToken, timeProvider
      .GetLocalNow().AddSeconds(response.ExpiresIn), response.IdentityToken, response.RefreshToken));
  }
}
