/*
 * Execution reply that adds a connector id, an instance id and a target name to the base reply. It
 * deserializes in place of ExecutionResponseMessage through that type's KnownType.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Execution
{
    [DataContract(Namespace = "http://vendor.example/connector/service/execution/1.0", IsReference = true)]
    public class FlintExecutionResponseMessage : ExecutionResponseMessage
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public string InstanceId { get; set; }

        [DataMember]
        public string TargetName { get; set; }
    }
}
