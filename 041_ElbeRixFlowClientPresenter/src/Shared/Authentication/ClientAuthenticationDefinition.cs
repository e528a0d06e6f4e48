/*
 * Mutable settings describing how a client authenticates: definition type, connector instance by
 * name and optional id, client id, extra query parameters, authority URL, scopes and session
 * flags.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public class ClientAuthenticationDefinition
    {
        public ClientAuthenticationDefinitionType AuthenticationDefinitionType { get; set; }
        public string ConnectorInstanceName { get; set; }
        public Guid? ConnectorInstanceId { get; set; }
        public string ClientId { get; set; }
        public IDictionary<string, string> ExtraQueryParams { get; set; }
        public string AuthorityUrl { get; set; }
        public string Scopes { get; set; }
        public bool UsePrivateSession { get; set; }
        /// <summary>
        /// Code challenge defaults to on; UsePrivateSession defaults to false.
        /// </summary>
        public bool PerformCodeChallenge { get; set; } = true;
    }
}
