/*
 * Plain field bag of OpenID Connect client settings. It holds the authority, client ID and scope,
 * the authentication flow, several validation opt-out flags, the claim key for the user name, and
 * session options such as clock skew.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Misc
{
    public class OpenIdConfiguration
    {
        public string AuthorityUrl;
        public string ClientId;
        public string Scope;
        public AuthenticationFlow AuthenticationFlow;
        public bool DoNotRequireAuthorizationCodeHash;
        public bool DoNotRequireAccessTokenHash;
        public bool DoNotValidateDiscoveryEndpoints;
        public bool DoNotValidateIssuerName;
        public string UserNameClaimsKey;
        public bool IsActive;

        public bool ExcludeDomain;
        public bool AllowUserPasswordLogin;
        public string ExtraQueryParams;
        public int ClockSkew;
        public bool EphemeralBrowserSession;
    }
}
