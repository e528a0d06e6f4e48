/*
 * Base for every miscellaneous request. It carries a correlation id, plus extension data so
 * members unknown to this version round-trip.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    /// <summary>
    /// Each KnownType line admits one subtype where this base is declared. A request class missing
    /// from the list cannot be deserialized through it.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    [KnownType(typeof(GetServiceStatusRequest))]
    [KnownType(typeof(TestCredentialsRequest))]
    [KnownType(typeof(HealthCheckRequest))]
    [KnownType(typeof(GetHealthChecksRequest))]
    [KnownType(typeof(GetTaskUIRequest))]
    [KnownType(typeof(GetConfigurationUIRequest))]
    [KnownType(typeof(GetConfigurationUIInformationRequest))]
    [KnownType(typeof(TaskMigrationRequest))]
    [KnownType(typeof(GetManagementUIRequest))]
    public class MiscOperationRequest : IExtensibleDataObject
    {
        /// <summary>
        /// A Guid that is never set arrives as Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid CorrelationId { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
