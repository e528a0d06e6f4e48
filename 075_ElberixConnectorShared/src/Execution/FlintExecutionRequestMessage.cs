/*
 * Execution request that adds an instance id string. ExecutionRequestMessage lists it as a known
 * type.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Execution
{
    [DataContract(Namespace = "http://vendor.example/connector/service/execution/1.0", IsReference = true)]
    public class FlintExecutionRequestMessage : ExecutionRequestMessage
    {
        [DataMember]
        public string InstanceId { get; set; }
    }
}
