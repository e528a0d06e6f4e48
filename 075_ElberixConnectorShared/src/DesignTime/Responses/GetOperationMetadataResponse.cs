/*
 * Design-time reply that returns operation metadata as a single string, with the shared
 * ResponseBase fields inherited.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.DesignTime.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class GetOperationMetadataResponse : ResponseBase
    {
        [DataMember]
        public string Response { get; set; }
    }
}
