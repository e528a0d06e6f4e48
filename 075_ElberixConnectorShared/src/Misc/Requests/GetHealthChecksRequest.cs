/*
 * Miscellaneous request holding a list of tag strings, the same shape as HealthCheck.Tags.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetHealthChecksRequest : MiscOperationRequest
    {
        [DataMember]
        public IList<string> Tags { get; set; }
    }
}
