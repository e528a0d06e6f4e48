/*
 * Outcome of a task migration: the new task configuration, variable mappings, output variable,
 * validation issues, search basis, and whether the migration is reversible.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Shared.Misc.Model
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0")]
    public class MigratedTask : IExtensibleDataObject
    {
        [DataMember]
        public string TaskConfig { get; set; }

        /// <summary>
        /// The empty-array defaults apply only to objects built in code. Deserialization runs no
        /// initializers, so an element absent from the message leaves the property null.
        /// </summary>
        [DataMember]
        public string[] VariableMappings { get; set; } = new string[] { };

        [DataMember]
        public WorkflowVariable OutputVariable { get; set; }

        [DataMember]
        public ValidationIssue[] Issues { get; set; } = new ValidationIssue[] { };

        [DataMember]
        public string[] SearchBasis { get; set; } = new string[] { };

        [DataMember]
        public bool IsReversible { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
