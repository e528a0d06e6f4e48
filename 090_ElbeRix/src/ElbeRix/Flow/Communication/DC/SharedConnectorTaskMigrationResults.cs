/*
 * Outcome of migrating a task configuration: the migrated text, a failure flag and an error
 * message.
 */
namespace ElbeRix.Flow.Communication.DC
{
	public class SharedConnectorTaskMigrationResults
	{
		public string MigratedTaskConfig { get; set; }

		public bool MigrationFailed { get; set; }

		public string ErrorMessage { get; set; }
	}
}
