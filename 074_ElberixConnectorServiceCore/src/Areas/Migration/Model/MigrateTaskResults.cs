/*
 * Holds the outcome of a task migration: the migrated task, a failure flag and an error message.
 */
namespace Elberix.Connector.Service.Core.Areas.Migration.Model
{
    public class MigrateTaskResults
    {
        public Elberix.Connector.Shared.Misc.Model.MigratedTask Results { get; set; }
        public bool MigrationFailed { get; set; }
        public string ErrorMessage { get; set; }
    }
}
