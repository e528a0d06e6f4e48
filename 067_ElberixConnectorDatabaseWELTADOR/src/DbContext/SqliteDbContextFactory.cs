/*
 * Creates the Sqlite context for Entity Framework Core design-time tools, mirroring the SQL Server
 * factory. Configuration comes from the XML file, user secrets and environment variables, with
 * each later source overriding the earlier ones.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Database.WELTADOR10;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Database.WELTADOR10.DbContext;

public class SqliteDbContextFactory : IDesignTimeDbContextFactory<DatabaseConnectorSqliteDbContext>
{
    public DatabaseConnectorSqliteDbContext CreateDbContext(string[] args)
    {
        var basePath = AppDomain.CurrentDomain.BaseDirectory;
        var config = new ConfigurationBuilder()
            .SetBasePath(basePath)
            .AddXmlFile("appsettings.xml")
            .AddUserSecrets<SqliteDbContextFactory>()
            .AddEnvironmentVariables()
            .Build();

        // Uses the same GetRootedSqliteConnectionString conversion as the runtime Sqlite context,
        // so the tools and the running service transform the LocalDb string in the same way.
        var connectionString = ConnectorDbContextBase.GetRootedSqliteConnectionString(config.GetConnectionString("LocalDb"));
        var options = new DbContextOptionsBuilder<DatabaseConnectorSqliteDbContext>();
        // Pre-configured options make the context skip its own OnConfiguring, so this context has
        // no lazy-loading proxies.
        options.UseSqlite(connectionString);
        var provider = new EphemeralDataProtectionProvider();
        // The ephemeral provider holds its keys in memory only, so data protected during this run
        // cannot be unprotected later.
        return new DatabaseConnectorSqliteDbContext(config,
            new ConnectorServiceInformation { Species = "weltador10db", Id = Guid.Empty }, provider,
            options.Options);
    }
}
