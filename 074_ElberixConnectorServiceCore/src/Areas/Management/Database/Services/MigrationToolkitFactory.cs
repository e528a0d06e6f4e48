/*
 * Picks the concrete migration toolkit for a database type and passes the remaining arguments
 * through unchanged. The optional arguments default to null and are not checked here. The External
 * strategy needs the options and factory provider, while Current needs the scope factory.
 */
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;
using Elberix.Connector.Service.Core.DbContext;
namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public static class MigrationToolkitFactory
{
	public static IMigrationToolkit Create(
		DatabaseStrategyType strategyType,
		Type currentDbContextType,
		DatabaseType databaseType,
		MigrationOptions? options = null,
		IMigrationDbFactoryProvider? migrationDbFactoryProvider = null,
		IConnectorServiceInformation? serviceInformation = null,
		IServiceScopeFactory? scopedFactory = null)
	{
		// Constructor arguments go in the order options, scope factory, provider, service
		// information, which differs from this method's parameter order. An enum value with no
		// case throws `ArgumentException`.
		return databaseType switch
		{
			DatabaseType.SqlServer => new SqlServerDbStrategy(strategyType, currentDbContextType, options, scopedFactory, migrationDbFactoryProvider, serviceInformation),
			DatabaseType.Sqlite => new SqliteDbStrategy(strategyType, currentDbContextType, options, scopedFactory, migrationDbFactoryProvider, serviceInformation),
			DatabaseType.Postgres => new PostgresDbStrategy(strategyType, currentDbContextType, options, scopedFactory, migrationDbFactoryProvider, serviceInformation),
			_ => throw new ArgumentException("Unsupported database type", nameof(databaseType))
		};
	}
}
