/*
 * Request to run one connector operation. It names the connector by Guid and carries the operation
 * information and parameters as strings, a username and password or a client token and its type, a
 * target name, Guid-keyed binary data, a trigger flag and workflow context. Validate adds its own
 * checks to the base checks and returns the combined results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Execution
{
    /// <summary>
    /// The KnownType below lets a FlintExecutionRequestMessage arrive where this base type is
    /// declared. Without it, deserializing that subtype fails.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/service/execution/1.0", IsReference = true)]
    [KnownType(typeof(FlintExecutionRequestMessage))]
    public class ExecutionRequestMessage : MessageBase
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public string OperationInformation { get; set; }

        [DataMember]
        public string Parameters { get; set; }
        
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string ClientAccessTokenType { get; set; }

        [DataMember]
        public string ClientAccessToken { get; set; }
        
        [DataMember]
        public string TargetName { get; set; }

        [DataMember]
        public Dictionary<Guid, byte[]> BinaryData { get; set; }

        [DataMember]
        public bool IsTrigger { get; set; }

        [DataMember]
        public WorkflowDetails WorkflowDetails { get; set; }

        public override MessageValidationResults Validate()
        {
            // The base results are extended rather than replaced, so the caller sees every problem
            // at once, not just the first.
            var results = base.Validate();

            // FlowUser is inherited, not declared here. A whitespace-only value such as "  "
            // counts as missing, just like null or "".
            if (string.IsNullOrWhiteSpace(this.FlowUser))
                results.ErrorMessages.Add("Flow user missing");

            // Guid.Empty is the default of an unset Guid, so a request whose ConnectorId was never
            // assigned fails here.
            if (this.ConnectorId == Guid.Empty)
                results.ErrorMessages.Add("Connector id missing");

            return results;
        }
    }
}
