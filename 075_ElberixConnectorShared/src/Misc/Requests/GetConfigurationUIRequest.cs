/*
 * Holds the flow user and flow role strings for a configuration UI request. It deserializes
 * through MiscOperationRequest, which lists it as known.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetConfigurationUIRequest : MiscOperationRequest
    {
        [DataMember]
        public string FlowUser { get; set; }

        [DataMember]
        public string FlowRole { get; set; }
    }
}
