/*
 * Immutable holder for OpenID Connect settings: authority URL, client id, scope, token-hash and
 * validation switches, profile loading, whether user names keep their domain, extra request
 * parameters and private-session use. The constructor stores each value exactly as passed, without
 * any checks.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    public class OidcConfiguration
    {
        public OidcConfiguration(string claimKey, string authUrl, string clientId, string scope, 
            OidcAuthenticationFlow flow, OidcAuthorizeResponseMode mode,
            bool requireAuthCodeHash, bool requireAccessTokenHash, bool validateEndpoints, bool validateIssuer,
            bool loadProfile, bool includeDomain, Dictionary<string, string> extraParams, bool usePrivateSession)
        {
            UserNameClaimKey = claimKey;
            AuthorityUrl = authUrl;
            ClientId = clientId;
            Scope = scope;
            Flow = flow;
            Mode = mode;
            RequireAuthorizationCodeHash = requireAuthCodeHash;
            RequireAccessTokenHash = requireAccessTokenHash;
            ValidateDiscoveryEndpoints = validateEndpoints;
            ValidateIssuerName = validateIssuer;
            LoadProfile = loadProfile;
            // Read by AzureHandler when it shapes user names taken from claims.
            IncludeDomain = includeDomain;
            // The dictionary is kept by reference, so changes the caller makes later are visible
            // through ExtraParams.
            ExtraParams = extraParams;
            UsePrivateSession = usePrivateSession;
        }

        public string UserNameClaimKey { get; }
        public string AuthorityUrl { get; }
        public string ClientId { get; }
        public string Scope { get; }

        /// <summary>
        /// The constructor still fills this value, even though the property is marked obsolete.
        /// </summary>
        [Obsolete]
        public OidcAuthenticationFlow Flow { get; }

        [Obsolete]
        public OidcAuthorizeResponseMode Mode { get; }

        public bool RequireAuthorizationCodeHash { get; }
        public bool RequireAccessTokenHash { get; }
        public bool ValidateDiscoveryEndpoints { get; }
        public bool ValidateIssuerName { get; }
        public bool LoadProfile { get; }
        public bool IncludeDomain { get; }
        public Dictionary<string, string> ExtraParams { get; }
        public bool UsePrivateSession { get; }
    }
}
