/*
 * Base for every miscellaneous reply. It carries a correlation id and extension data, so members
 * unknown to this version are kept on round trips.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Responses
{
    /// <summary>
    /// A reply subtype is deserializable through this base only if a KnownType line names it.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    [KnownType(typeof(GetServiceStatusResponse))]
    [KnownType(typeof(TestCredentialsResponse))]
    [KnownType(typeof(GetTaskUIResponse))]
    [KnownType(typeof(CheckHealthResponse))]
    [KnownType(typeof(GetHealthChecksResponse))]
    [KnownType(typeof(TaskMigrationResponse))]
    [KnownType(typeof(GetManagementUIResponse))]
    public class MiscOperationResponse : IExtensibleDataObject
    {
        [DataMember]
        public Guid CorrelationId { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
