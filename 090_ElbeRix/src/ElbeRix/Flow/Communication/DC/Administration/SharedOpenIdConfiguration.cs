/*
 * Holds one OpenID Connect client setup: authority, client id and secret, scope, roles,
 * authentication flow, client type and token validation switches.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// The Obsolete attribute makes the compiler warn at each use and name
    /// SharedUltimateOpenIdConfiguration; it does not block use.
    /// </summary>
    [Obsolete("Use SharedUltimateOpenIdConfiguration")]
    public class SharedOpenIdConfiguration
    {
        public string Name { get; set; }
        public string AuthorityUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Scope { get; set; }
        /// <summary>
        /// Roles starts as an empty list, unlike the other reference members, which start null.
        /// </summary>
        public List<SharedRole> Roles { get; set; } = new List<SharedRole>();

        public Guid ConfigurationId { get; set; }
        public bool IsPrimaryConfiguration { get; set; }
        
        public AuthenticationFlow AuthenticationFlow { get; set; }

        public bool RequireAuthorizationCodeHash { get; set; }

        public bool RequireAccessTokenHash { get; set; }
        public ClientType ClientType { get; set; }
        public bool DontValidateDiscoveryEndpoints { get; set; }
        public bool UseAccessToken { get; set; }
    }
}
