/*
 * Builds the SQLite Entity Framework Core context outside the running service. One path takes a
 * connection string and service information from a migration caller. The other reads its own
 * settings from disk, with no caller-supplied input.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;

namespace Elberix.Connector.Service.Core.Private;

internal class SqliteDbContextFactory : IMigrationDbContextFactory<CoreConnectorSqliteDbContext>
{
    public CoreConnectorSqliteDbContext CreateDbContextForMigration(string connectionString, IConnectorServiceInformation connectorServiceInformation)
    {
        // An empty configuration and an ephemeral data protection provider are passed, so any
        // protection keys made through this context live only in memory and are lost with the
        // provider.
        return new CoreConnectorSqliteDbContext(new ConfigurationBuilder().Build(), connectorServiceInformation, new EphemeralDataProtectionProvider(),
            new DbContextOptionsBuilder<CoreConnectorSqliteDbContext>().UseSqlite(connectionString).Options);
    }


    public CoreConnectorSqliteDbContext CreateDbContext(string[] args)
    {
        // Files are resolved against the current working directory, and appsettings.xml is added
        // as a required file. User secrets are added later, so they override matching keys from
        // the XML file.
        var configuration = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddXmlFile("appsettings.xml")
            .AddUserSecrets<SqliteDbContextFactory>()
            .Build();
        
        var connectionString = configuration.GetConnectionString("LocalDb");
        
        var builder = new DbContextOptionsBuilder<CoreConnectorSqliteDbContext>();
        builder.UseSqlite(connectionString);

        // A fixed service identity is built here because no running connector supplies one on this
        // path.
        return new CoreConnectorSqliteDbContext(configuration,
            new ConnectorServiceInformation
            {
                Species = "database",
                Id = Guid.Empty
            }, new EphemeralDataProtectionProvider(),  builder.Options);
    }
}
