/*
 * Miscellaneous request with a flow user, a flow role, a version string and an InformationOnly
 * flag. It resolves through MiscOperationRequest's known types.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetManagementUIRequest : MiscOperationRequest
    {
        [DataMember]
        public string FlowUser { get; set; }

        [DataMember]
        public string FlowRole { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public bool InformationOnly { get; set; }
    }
}
