/*
 * Holds the settings for one OpenID Connect client: authority address, client id and secret,
 * scope, role list, authentication flow, client type and validation flags, each labelled with a
 * FriendlyName. The parameterless constructor supplies defaults, while the long constructor takes
 * every value positionally.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedOpenIdConfiguration
    {
        /// <summary>
        /// Starts with an empty role list, a fresh random ConfigurationId so each new instance
        /// differs, and IsPrimaryConfiguration true; the strings stay null and the enum properties
        /// at their zero values.
        /// </summary>
        public SharedOpenIdConfiguration()
        {
            Roles = new List<SharedRole>();
            ConfigurationId = Guid.NewGuid();
            IsPrimaryConfiguration = true;
        }

        /// <summary>
        /// clientSecret comes before clientId here, the reverse of the property order; both are
        /// strings, so swapping them compiles silently. Unlike the parameterless constructor,
        /// nothing is defaulted: Roles is stored by reference and may be null.
        /// </summary>
        public SharedOpenIdConfiguration(string name, string authorityUrl, string clientSecret, string clientId, string scope,
                                         List<SharedRole> roles, Guid configurationId, bool isPrimaryConfiguration,
                                         AuthenticationFlow authenticationFlow, bool RequireAuthorizationCodeHash,
                                         bool RequireAccessTokenHash, ClientType clientType, bool useAccessToken, bool dontValidateDiscoveryEndpoints)
        {
            Name = name;
            AuthorityUrl = authorityUrl;
            ClientSecret = clientSecret;
            ClientId = clientId;
            Scope = scope;
            Roles = roles;
            ConfigurationId = configurationId;
            IsPrimaryConfiguration = isPrimaryConfiguration;
            AuthenticationFlow = authenticationFlow;
            // These two parameters share the property names, so this. is required; without it each
            // would assign to itself.
            this.RequireAuthorizationCodeHash = RequireAuthorizationCodeHash;
            this.RequireAccessTokenHash = RequireAccessTokenHash;
            ClientType = clientType;
            UseAccessToken = useAccessToken;
            DontValidateDiscoveryEndpoints = dontValidateDiscoveryEndpoints;
        }

        [FriendlyName("Name")]
        public string Name { get; set; }
        [FriendlyName("Authority Address")]
        public string AuthorityUrl {get; set;}
        [FriendlyName("Client ID")]
        public string ClientId { get; set; }
        [FriendlyName("Client Secret")]
        public string ClientSecret { get; set; }
        [FriendlyName("Scope")]
        public string Scope { get; set; }
        [FriendlyName("Roles")]
        public List<SharedRole> Roles { get; set; }
        public Guid ConfigurationId { get; set; }
        [FriendlyName("Primary Configuration")]
        public bool IsPrimaryConfiguration { get; set; }
        [FriendlyName("Authentication Flow")]
        public AuthenticationFlow AuthenticationFlow { get; set; }
        [FriendlyName("Require Authorization Code Hash")]
        public bool RequireAuthorizationCodeHash { get; set; }
        [FriendlyName("Require Access Token Hash")]
        public bool RequireAccessTokenHash { get; set; }
        [FriendlyName("Client Type")]
        public ClientType ClientType { get; set; }
        [FriendlyName("Do not Validate Discovery Endpoints")]
        public bool DontValidateDiscoveryEndpoints { get; set; }
        [FriendlyName("Use Access Token as Bearer")]
        public bool UseAccessToken { get; set; }
    }
}
