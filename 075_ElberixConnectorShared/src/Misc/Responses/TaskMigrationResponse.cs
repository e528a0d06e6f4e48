/*
 * Migration reply carrying a MigratedTask, a MigrationFailed flag and an error message string.
 * MigratedTask is reached through the Model prefix because that namespace is not imported.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class TaskMigrationResponse : MiscOperationResponse
    {
        [DataMember]
        public Model.MigratedTask MigratedTaskConfig { get; set; }

        [DataMember]
        public bool MigrationFailed { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
