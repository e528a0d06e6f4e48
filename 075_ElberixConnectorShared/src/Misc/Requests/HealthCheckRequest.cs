/*
 * Asks that the given HealthCheck objects be run for the connector with this id, using a
 * configuration map from Guid keys to string values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class HealthCheckRequest : MiscOperationRequest
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public Dictionary<Guid, string> Configuration { get; set; }

        [DataMember]
        public HealthCheck[] ChecksToRun { get; set; }
    }
}
