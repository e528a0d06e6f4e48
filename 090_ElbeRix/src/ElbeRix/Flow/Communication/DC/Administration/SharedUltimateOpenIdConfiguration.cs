/*
 * Holds one OpenID Connect login setting as a serializable contract: the authority, client and
 * scope, the flow, four validation opt-out switches, user name mapping, and login options. Most
 * properties carry a SharedFriendlyName label and a Description text alongside DataMember. Values
 * arrive either through the full constructor, which copies each argument to the property of the
 * same name, or through the empty constructor followed by setters or deserialization.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    ///     Configuration class for ultimate open ID configuration.
    /// </summary>
    [DataContract]
    public class SharedUltimateOpenIdConfiguration
    {
        /// <summary>
        ///     Create new setting
        /// </summary>
        public SharedUltimateOpenIdConfiguration(string authorityUrl, string clientId, string scope, AuthenticationFlow authenticationFlow, bool doNotRequireAuthorizationCodeHash, bool doNotRequireAccessTokenHash, bool doNotValidateDiscoveryEndpoints, bool doNotValidateIssuerName, string userNameClaimsKey, bool isActive, bool excludeDomain, bool allowUserPasswordLogin, string extraQueryParams, int clockSkew, bool ephemeralBrowserSession)
        {
            // The parameter order differs from the declaration order below, so callers must follow
            // the signature: isActive comes before excludeDomain here, while ExcludeDomain is
            // declared before IsActive.
            AuthorityUrl = authorityUrl;
            ClientId = clientId;
            Scope = scope;
            AuthenticationFlow = authenticationFlow;
            DoNotRequireAuthorizationCodeHash = doNotRequireAuthorizationCodeHash;
            DoNotRequireAccessTokenHash = doNotRequireAccessTokenHash;
            DoNotValidateDiscoveryEndpoints = doNotValidateDiscoveryEndpoints;
            DoNotValidateIssuerName = doNotValidateIssuerName;
            UserNameClaimsKey = userNameClaimsKey;
            IsActive = isActive;
            ExcludeDomain = excludeDomain;
            AllowUserPasswordLogin = allowUserPasswordLogin;
            // Kept verbatim, so a value such as "&prompt=login" must already carry its leading
            // ampersand, as the Description asks.
            ExtraQueryParams = extraQueryParams;
            // No unit or range is enforced here; the int is stored exactly as passed, including
            // zero or negative values.
            ClockSkew = clockSkew;
            EphemeralBrowserSession = ephemeralBrowserSession;
        }

        /// <summary>
        ///     Base constructor
        /// </summary>
        public SharedUltimateOpenIdConfiguration()
        {
        }

        /// <summary>
        ///     The location of the authorization or web site that will authenticated the client.
        /// </summary>
        [SharedFriendlyName("Authority Address"), Description("The location of the authorization or web site that will authenticated the client."), DataMember]
        public string AuthorityUrl { get; set; }

        /// <summary>
        ///     Client ID of the application
        /// </summary>
        [SharedFriendlyName("Client ID"), Description("The client ID used to identify DataCore with the OpenID Connect server. This must be registered already in the OpenID Connect configuration server."), DataMember]
        public string ClientId { get; set; }

        /// <summary>
        ///     Scope requested for the client
        /// </summary>
        [SharedFriendlyName("Scope"), Description("The list of scopes request, separated by a space. Always include openid and profile scopes."), DataMember]
        public string Scope { get; set; }

        /// <summary>
        ///     Specifies the flow used for OpenID Connect requests.
        /// </summary>
        [SharedFriendlyName("Authentication Flow"), Description("Authentication flow to use for OpenID authentication requests."), DataMember]
        public AuthenticationFlow AuthenticationFlow { get; set; }

        /// <summary>
        /// Like the three switches after it, this flag is phrased as an opt-out, so an object made
        /// with the empty constructor starts with all four at false.
        /// </summary>
        [SharedFriendlyName("Do Not Require Authorization Code Hash"), Description("Sets if code_hash is required during the validation of an authentication response. This does not influence the hybrid flow which uses sha256 for the validation of c_hash in the identity token."), DataMember]
        public bool DoNotRequireAuthorizationCodeHash { get; set; }

        [SharedFriendlyName("Do Not Require Access Token Hash"), Description("Sets if at_hash is required during the validation of an authentication response. This is relevant for the hybrid flow which uses this test in the identity token validation."), DataMember]
        public bool DoNotRequireAccessTokenHash { get; set; }

        [SharedFriendlyName("Do Not Validate Discovery Endpoints"), Description("Sets if the discovery endpoints are explicitly validated. This setting is relevant when Microsoft IdentityModel is used."), DataMember]
        public bool DoNotValidateDiscoveryEndpoints { get; set; }

        [SharedFriendlyName("Do Not Validate Issuer Name"), Description("Sets if the issuer name is validated. This is relevant only when the Microsoft IdentityModel is used on .NET 4.5 and greater."), DataMember]
        public bool DoNotValidateIssuerName { get; set; }

        [SharedFriendlyName("Username - Claim Mapping Key"), Description("The mapping key for the user name."), DataMember]
        public string UserNameClaimsKey { get; set; }

        [SharedFriendlyName("Exclude Domain"), Description("Sets if the domain name is excluded during the validation of username."), DataMember]
        public bool ExcludeDomain { get; set; }

        /// <summary>
        /// Has a Description but no SharedFriendlyName, unlike most properties here;
        /// AllowUserPasswordLogin below is the same.
        /// </summary>
        [Description("Sets if the OpenID setting is active."), DataMember]
        public bool IsActive { get; set; }

        /// <summary>
        /// The Description and DataMember sit in separate attribute lists, which C# treats the same
        /// as one combined list.
        /// </summary>
        [Description("Allow users to logon with their DataCore password in addition to OpenID. If unchecked users are forced to use OpenID to log in.")]
        [DataMember]
        public bool AllowUserPasswordLogin { get; set; }

        [SharedFriendlyName("Extra Query Params"), Description("Sets query params to be included during the sending of login request. This must be in the form of &{key}={value}."), DataMember]
        public string ExtraQueryParams { get; set; }

        /// <summary>
        /// ClockSkew and EphemeralBrowserSession carry a label but, unlike their neighbours, no
        /// Description text.
        /// </summary>
        [SharedFriendlyName("Clock Skew"), DataMember]
        public int ClockSkew
        {
            get;
            set;
        }

        [SharedFriendlyName("Ephemeral Browser Session"), DataMember]
        public bool EphemeralBrowserSession { get; set; }
    }
}
