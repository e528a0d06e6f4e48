/*
 * Hands out the database services for the engine the running connector uses. The engine comes from
 * the DbKind setting, and each getter builds a fresh vacuum, backup or migration service for it. A
 * migration pairs a source toolkit for the service's own context with a target toolkit for the
 * engine and connection named in the migration options.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// The database services for the engine DbKind names: the running service's context is the source
/// of a migration, the options' connection string its target.
/// </summary>
public class DatabaseManagementService<TDb>(
	IServiceProvider serviceProvider,
	IConfiguration configuration,
	IDatabaseManagementConfiguration databaseManagementConfiguration,
	IMigrationDbFactoryProvider migrationDbFactoryProvider,
	IConnectorServiceInformation serviceInformation,
	IEventAggregator eventAggregator,
	ILogger<DatabaseMigrationService> logger) : IDatabaseManagementService where TDb : ConnectorDbContextBase
{
	public IDatabaseManagementConfiguration GetConfiguration() => databaseManagementConfiguration;

	/// <summary>
	/// Read again on every call, so the other getters follow the current DbKind setting.
	/// </summary>
	public DatabaseType GetCurrentDatabaseType() => Infrastructure.GetDatabaseType(configuration, "DbKind", "DbKind");

	/// <summary>
	/// Only SQLite needs the context factory; SQL Server and any engine not listed fall to the
	/// default branch.
	/// </summary>
	public IDatabaseVacuumService GetVacuumService() => GetCurrentDatabaseType() switch
	{
		DatabaseType.Sqlite => new SqliteVacuumService<TDb>(serviceProvider.GetRequiredService<IDbContextFactory<TDb>>()),
		DatabaseType.Postgres => new PostgresVacuumService<TDb>(),
		_ => new SqlServerVacuumService<TDb>()
	};

	public IDatabaseMigrationService GetMigrationService(MigrationOptions migrationOptions)
	{
		var scopeFactory = serviceProvider.GetRequiredService<IServiceScopeFactory>();
		// The source uses the Current strategy on the running engine. The target is built the same
		// way but with the External strategy and the options' TargetDatabaseType, so both share
		// the options, factory provider and scope factory.
		var source = MigrationToolkitFactory.Create(DatabaseStrategyType.Current, typeof(TDb), GetCurrentDatabaseType(), migrationOptions, migrationDbFactoryProvider, serviceInformation, scopeFactory);
		var target = MigrationToolkitFactory.Create(DatabaseStrategyType.External, typeof(TDb), migrationOptions.TargetDatabaseType, migrationOptions, migrationDbFactoryProvider, serviceInformation, scopeFactory);
		return new DatabaseMigrationService(source, target, migrationOptions, eventAggregator, logger);
	}

	/// <summary>
	/// The SQLite backup gets its dependencies from the container through ActivatorUtilities; the
	/// others take none.
	/// </summary>
	public IDatabaseBackupService GetBackupService() => GetCurrentDatabaseType() switch
	{
		DatabaseType.Sqlite => ActivatorUtilities.CreateInstance<SqliteBackupService>(serviceProvider),
		DatabaseType.Postgres => new PostgresBackupService(),
		_ => new SqlServerBackupService()
	};
}
