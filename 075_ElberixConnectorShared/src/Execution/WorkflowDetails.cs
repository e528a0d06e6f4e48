/*
 * Workflow context attached to an execution request: the workflow id and version, plus the step
 * identifier and step name, all as strings.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Execution
{
    [DataContract(Namespace = "http://vendor.example/connector/service/execution/1.0", IsReference = true)]
    public class WorkflowDetails : IExtensibleDataObject
    {
        [DataMember]
        public string WorkflowId { get; set; }

        [DataMember]
        public string WorkflowVersion { get; set; }

        [DataMember]
        public string StepIdentifier { get; set; }

        [DataMember]
        public string StepName { get; set; }
        /// <summary>
        /// Holds members this contract version does not know, so they survive a
        /// deserialize-and-serialize round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
