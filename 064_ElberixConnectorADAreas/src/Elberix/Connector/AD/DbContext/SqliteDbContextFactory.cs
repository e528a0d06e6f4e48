/*
 * Design-time factory for the SQLite context. It works like the SQL Server factory, but uses the
 * SQLite provider and adds environment variables as a configuration source, so they override
 * earlier sources for matching keys.
 */
using System;

using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;

using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.AD.DbContext;

public class SqliteDbContextFactory : IDesignTimeDbContextFactory<ADConnectorSqliteDbContext>
{
    public ADConnectorSqliteDbContext CreateDbContext(string[] args)
    {
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory) // Set base path
            .AddXmlFile("appsettings.xml")
            .AddUserSecrets<SqliteDbContextFactory>()
            .AddEnvironmentVariables()
            .Build();

        // Build the connection string using ConnectorDbContextBase
        var connectionString = ConnectorDbContextBase.GetRootedSqliteConnectionString(configuration.GetConnectionString("LocalDb"));

        // Configure DbContextOptions with SQLite provider
        var optionsBuilder = new DbContextOptionsBuilder<ADConnectorSqliteDbContext>();
        // Lazy-loading proxies are not enabled here. Because these options arrive already
        // configured, the context's OnConfiguring returns without adding them.
        optionsBuilder.UseSqlite(connectionString);

        // Create a new ADConnectorSqliteDbContext
        return new ADConnectorSqliteDbContext(configuration
            , new ConnectorServiceInformation() { Species = "ad", Id = Guid.Empty }
            , new EphemeralDataProtectionProvider()
            , optionsBuilder.Options);
    }
}
