using System.Security.Claims;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    /// <summary>
    /// Sign-in through a generic OpenID Connect provider: the user name is the claim the
    /// configuration names, written with or without its domain.
    /// </summary>
    public class OpenIdHandler : IOidcHandler
    {
        private readonly IMaybe<OidcConfiguration> _configuration;

        public OpenIdHandler(IMaybe<OidcConfiguration> configuration)
        {
            _configuration = configuration;
        }

        public IMaybe<OidcConfiguration> GetConfig() => _configuration;

        public string GetUsernameClaim(IReadOnlyList<Claim> claims) =>
            _configuration
                .Bind(config => claims.FirstOrNone(c => c.Type == config.UserNameClaimKey)
                    .Select(c => OidcLoginSchemer.GetSchemedUserLogin(c.Value, config.IncludeDomain)))
                .Otherwise(string.Empty);
    }

    /// <summary>
    /// Writes a signed-in user's login as the Flow server knows it: "user@domain" stays whole when
    /// the domain is included, and is cut to "user" otherwise.
    /// </summary>
    public static class OidcLoginSchemer
    {
        public static string GetSchemedUserLogin(string claim, bool includeDomain)
        {
            if (includeDomain || string.IsNullOrEmpty(claim)) return claim;
            var at = claim.IndexOf('@');
            return at < 0 ? claim : claim.Substring(0, at);
        }
    }
}
