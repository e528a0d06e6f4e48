using System;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// Contains Prepared Connector Authentication Info
    /// </summary>
    public class SharedConnectorAuthenticationInfo
    {
        /// <summary>
        /// AuthDefinitionType if Oauth or Basic
        /// </summary>
        public SharedClientAuthDefinitionType AuthDefinitionType { get; set; }

        /// <summary>
        /// The connector Instance Name
        /// </summary>
        public string ConnectorInstanceName { get; set; }

        /// <summary>
        /// The connector Instance ID
        /// </summary>
        public Guid? ConnectorInstanceId { get; set; }

        /// <summary>
        /// Lock credential (password/token) either for Oauth or Basic AuthDefinitionType
        /// </summary>
        public string Credential { get; set; }

        /// <summary>
        /// Lock refresh token for Oauth AuthDefinitionType
        /// </summary>
        public string Refresh { get; set; }

        /// <summary>
        /// Expire date for token for Oauth AuthDefinitionType
        /// </summary>
        public DateTimeOffset? ExpireTime { get; set; }
    }
}
