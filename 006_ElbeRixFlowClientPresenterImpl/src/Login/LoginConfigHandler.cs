using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    /// <summary>
    /// Reads from a Flow server's information which ways of logging in it offers, and the OpenID
    /// Connect settings a client signs in with.
    /// </summary>
    public class LoginConfigHandler
    {
        public bool SupportsNormalLogin(FlowServerContact server) => server.SupportsUserNameAndPasswordLogin;

        public bool SupportsOpenIdConnectLogin(FlowServerContact server) => server.HasOpenIdConfiguration;

        public bool SupportsAzureLogin(FlowServerContact server) =>
            !string.IsNullOrEmpty(server.ServerInfo.AzureClientId) && !string.IsNullOrEmpty(server.ServerInfo.AzureTenant);

        public IMaybe<OidcConfiguration> GetOidcConfig(FlowServerContact server) =>
            Actually.If(server.HasOpenIdConfiguration).Then(() => ToOidcConfiguration(server.OpenIdConfiguration));

        private static OidcConfiguration ToOidcConfiguration(SharedUltimateOpenIdConfiguration c) =>
            new OidcConfiguration(c.UserNameClaimsKey, c.AuthorityUrl, c.ClientId, c.Scope,
                c.AuthenticationFlow.ToString() == nameof(OidcAuthenticationFlow.Implicit)
                    ? OidcAuthenticationFlow.Implicit
                    : OidcAuthenticationFlow.AuthorizationCode,
                OidcAuthorizeResponseMode.Redirect,
                !c.DoNotRequireAuthorizationCodeHash, !c.DoNotRequireAccessTokenHash,
                !c.DoNotValidateDiscoveryEndpoints, !c.DoNotValidateIssuerName, true, !c.ExcludeDomain,
                ParseQuery(c.ExtraQueryParams), c.EphemeralBrowserSession);

        /// <summary>
        /// "a=1&amp;b=2" gives a to 1 and b to 2; a part without '=' gets an empty value.
        /// </summary>
        private static Dictionary<string, string> ParseQuery(string query) =>
            (query ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty);
    }
}
