/*
 * Design-time export reply: a task configuration string, variable mapping strings, one output
 * variable, search-basis strings and validation issues. IsReference makes the serializer write a
 * shared or cyclic object once and refer back to it.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Shared.DesignTime.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class ExportResponse : ResponseBase
    {
        [DataMember]
        public string TaskConfig { get; set; }

        [DataMember]
        public string[] VariableMappings { get; set; }

        [DataMember]
        public WorkflowVariable OutputVariable { get; set; }

        [DataMember]
        public string[] SearchBasis { get; set; }

        [DataMember]
        public ValidationIssue[] Issues { get; set; }
    }
}
