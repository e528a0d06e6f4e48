/*
 * Miscellaneous request carrying a task configuration string, the version string it comes from,
 * and the id of the connector it targets.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class TaskMigrationRequest : MiscOperationRequest
    {
        [DataMember]
        public Guid ToConnectorId { get; set; }

        [DataMember]
        public string TaskConfig { get; set; }

        [DataMember]
        public string FromVersion { get; set; }
    }
}
