/*
 * Returns a list of HealthCheck descriptions. Because RequiresInput is not sent, a receiver
 * derives it from each check's parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetHealthChecksResponse : MiscOperationResponse
    {
        [DataMember]
        public IList<HealthCheck> HealthChecks { get; set; }
    }
}
