using Elberix.Connector.Service.Core.Areas.Management.Database.Model;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Single entry point that returns the per-database services for the database type currently in
/// use.
/// </summary>
public interface IDatabaseManagementService
{
	/// <summary>
	/// Returns the management configuration object in which the tables relevant for statistics and backup/restoration are configured for this connector instance.
	/// </summary>
	/// <returns>A database management configuration instance.</returns>
	IDatabaseManagementConfiguration GetConfiguration();

	/// <summary>
	/// Returns the type of database currently being used by the connector. 
	/// </summary>
	/// <returns>The database type currently used by the connector.</returns>
	DatabaseType GetCurrentDatabaseType();

	/// <summary>
	/// Returns a database vacuum service.
	/// </summary>
	/// <returns>A database vacuum service.</returns>
	IDatabaseVacuumService GetVacuumService();

	/// <summary>
	/// Returns a database migration service. Please notify the service of how it should handle the migration through a set of options.
	/// </summary>
	/// <param name="migrationOptions">The options under which the migration should be carried out.</param>
	/// <returns>A database migration service.</returns>
	IDatabaseMigrationService GetMigrationService(MigrationOptions migrationOptions);

	/// <summary>
	/// Returns a database backup service.
	/// </summary>
	/// <returns>A database backup service.</returns>
	IDatabaseBackupService GetBackupService();
}
