using System;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// Request for performing an exchange of a code for an access-token
    /// The Auth code workflow see here <see href="https://learn.microsoft.com/en-us/azure/active-directory/develop/v2-oauth2-auth-code-flow"/>
    /// </summary>
    public class SharedExternalAuthenticationExchangeRequest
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
        /// AuthCode, which was sent by the connector as part of the initial request
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Redirect url path only. Which must match the value used to create the auth code.
        /// </summary>
        public string RedirectUri { get; set; }

        /// <summary>
        /// Verifier of Challenge - as Secret for Token
        /// </summary>
        public string Verifier { get; set; }
    }
}
