/*
 * Health-check reply for one connector. It holds overall start and end times, a details string,
 * and one HealthCheckResult per check, each of which may nest further results.
 */
using System;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class CheckHealthResponse : MiscOperationResponse
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public DateTime CheckStartTime { get; set; }

        [DataMember]
        public DateTime CheckEndTime { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public HealthCheckResult[] Results { get; set; }
    }
}
