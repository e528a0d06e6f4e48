using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Assembly.Contracts
{
    /// <summary>
    /// Trigger description.
    /// </summary>
    [DataContract(
        Name = "TriggerDescription",
        Namespace = "http://connector.example/connector/service/metadata/1.0",
        IsReference = true)]
    public class AssemblyTriggerMetadata : TriggerMetadata
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AssemblyTriggerMetadata()
        {
        }

        /// <summary>
        /// Gets or sets the fully name, i.e. incl. namespace, of the type that hosts this trigger.
        /// </summary>
        [DataMember]
        public string DeclaringType { get; set; }
    }
}
