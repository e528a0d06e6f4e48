/*
 * Defines a migration step as a version string plus an Execute method that performs it.
 */
namespace ElbeRix.Portal.MigrationEngine.Migration
{
    public interface IPortalMigration
    {
        string MigrationVersion { get; }

        void Execute();
    }
}
