/*
 * Carries the data of one OpenID sign-in: the access, identity and refresh tokens, the access
 * token's expiry, the id and name of the configuration it belongs to, an email and a primary-token
 * flag. Every member is a plain field behind a get/set property, and nothing here checks expiry or
 * refreshes a token.
 */
using System;
using System.Security.Cryptography;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedOpenIdAuthenticationInfo
    {
        #region ***Fields***

        private string accessToken;
        /// <summary>
        /// Defaults to DateTime.MinValue when never set. Its Kind is whatever the setter passes,
        /// and DateTime comparison ignores Kind, so compare it only with a time of the same Kind.
        /// </summary>
        private DateTime accessTokenExpiration;
        private string identityToken;
        private string refreshToken;
        /// <summary>
        /// Guid is a value type, so this reads as Guid.Empty until assigned.
        /// </summary>
        private Guid configurationId;        
        private string configurationName;
        private bool isPrimaryFlowToken;
        private string email;

        #endregion

        #region ***Properties***

        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }
        }

        public DateTime AccessTokenExpiration
        {
            get { return accessTokenExpiration; }
            set { accessTokenExpiration = value; }
        }

        public string IdentityToken
        {
            get { return identityToken; }
            set { identityToken = value; }
        }

        public string RefreshToken
        {
            get { return refreshToken; }
            set { refreshToken = value; }
        }

        public Guid ConfigurationId
        {
            get { return configurationId; }
            set { configurationId = value; }
        }        

        public string ConfigurationName
        {
            get { return configurationName; }
            set { configurationName = value; }
        }

        public bool IsPrimaryFlowToken
        {
            get { return isPrimaryFlowToken; }
            set { isPrimaryFlowToken = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        
        #endregion
    }
}
