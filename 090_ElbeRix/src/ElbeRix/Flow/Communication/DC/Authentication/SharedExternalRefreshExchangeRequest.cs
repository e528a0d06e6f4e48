using System;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// Request for performing an exchange of refresh token for an access-token
    /// </summary>
    public class SharedExternalRefreshExchangeRequest
    {
        /// <summary>
        /// The connector Instance Name
        /// </summary>
        public string ConnectorInstanceName { get; set; }

        /// <summary>
        /// The connector Instance ID, Should not be null, backwards compatibility
        /// </summary>
        public Guid? ConnectorInstanceId { get; set; }

        /// <summary>
        /// Redirect url path only. Which must match the value used to create the auth code.
        /// </summary>
        public string RedirectUri { get; set; }

        /// <summary>
        /// Refresh token for exchanging for an access token
        /// </summary>
        public string RefreshToken { get; set; }
    }
}
