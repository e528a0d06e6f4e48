using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Private;

/// <summary>
/// Builds the PostgreSQL context for a connection string: the target of a database migration, or
/// (at design time) the LocalDb of appsettings.xml in the current directory.
/// </summary>
internal class PostgresDbContextFactory : IMigrationDbContextFactory<CoreConnectorPostgresDbContext>
{
    public CoreConnectorPostgresDbContext CreateDbContext(string[] args)
    {
        var configuration = new ConfigurationBuilder().SetBasePath(Directory.GetCurrentDirectory()).AddXmlFile("appsettings.xml").Build();
        return CreateDbContextForMigration(configuration.GetConnectionString("LocalDb"), new ConnectorServiceInformation { Species = "database", Id = Guid.Empty });
    }

    public CoreConnectorPostgresDbContext CreateDbContextForMigration(string connectionString, IConnectorServiceInformation connectorServiceInformation)
    {
        return new CoreConnectorPostgresDbContext(new ConfigurationBuilder().Build(), connectorServiceInformation, new EphemeralDataProtectionProvider(),
            new DbContextOptionsBuilder<CoreConnectorPostgresDbContext>().UseNpgsql(connectionString).Options);
    }
}

/// <summary>
/// The core service's contexts for each engine a database can be migrated to.
/// </summary>
internal class MigrationDbFactoryProvider : IMigrationDbFactoryProvider
{
    public IMigrationDbContextFactory<ConnectorDbContextBase> GetFactory(DatabaseType databaseType) => databaseType switch
    {
        DatabaseType.Sqlite => new SqliteDbContextFactory(),
        DatabaseType.Postgres => new PostgresDbContextFactory(),
        DatabaseType.SqlServer => new DbContextFactory(),
        _ => throw new NotSupportedException("Database type not supported")
    };

    public bool Supports(DatabaseType databaseType) => Enum.IsDefined(databaseType);
}
