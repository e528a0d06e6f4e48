using ElbeRix.Flow.Communication.DC.Engine;
using NServiceKit.ServiceHost;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Portal.Web.Requests.WorkflowExecution
{
    /// <summary>
    /// The headquarters service request for executing workflow
    /// </summary>
    [Route("/workflows/tableExecution", "POST")]
    [Route("/plugins/workflows/tableExecution", "POST")]
    [Route("/workflows/tableWithOperationExecution", "POST")]
    [DataContract(Namespace = "http://flow.example/v4")]
    public class MachineWorkflowExecutionRequest
    {
        /// <summary>
        /// Gets or sets the workflow identity.
        /// </summary>
        [DataMember]
        public string WorkflowIdentity { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [DataMember]
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the input data for workflow operations.
        /// The key is operation identifier, and the value is data.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> OperationInputData { get; set; }
    }
}
