/*
 * Miscellaneous request holding a flow user and a flow role as strings. It is registered as a
 * known MiscOperationRequest subtype.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetConfigurationUIInformationRequest : MiscOperationRequest
    {
        [DataMember]
        public string FlowUser { get; set; }

        [DataMember]
        public string FlowRole { get; set; }
    }
}
