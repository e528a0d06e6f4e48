/*
 * Miscellaneous request with flow user and flow role strings plus an InformationOnly flag,
 * deserialized through MiscOperationRequest's known-type list.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetTaskUIRequest : MiscOperationRequest
    {
        [DataMember]
        public string FlowUser { get; set; }

        [DataMember]
        public string FlowRole { get; set; }

        [DataMember]
        public bool InformationOnly { get; set; }
    }
}
