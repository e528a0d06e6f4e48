using System;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// Represents a result for performing a consent code authorization against a oauth2 / openId connect compliant security backend
    /// </summary>
    public class SharedOpenIdAuthenticationInfo
    {
        /// <summary>
        /// The access token is valid until AccessTokenExpiration, after which the refresh token can
        /// be exchanged for a new one.
        /// </summary>
        public string AccessToken { get; set; }
        
        public DateTimeOffset AccessTokenExpiration { get; set; }

        public string IdentityToken { get; set; }

        public string RefreshToken { get; set; }

        public string UserName { get; set; }
    }
}
