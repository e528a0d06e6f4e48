/*
 * Supplies the OpenID Connect configuration as an IMaybe and picks the user name out of a list of
 * claims.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Security.Claims;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    public interface IOidcHandler
    {
        string GetUsernameClaim(IReadOnlyList<Claim> claims);
        IMaybe<OidcConfiguration> GetConfig();
    }
}
