/*
 * Creates the SQL Server context for Entity Framework Core design-time tools, outside the
 * application host. Configuration is rebuilt from scratch, and later sources override earlier
 * ones: the XML file, then user secrets, then environment variables.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Database.WELTADOR10;
using Elberix.Connector.Service.Core;

namespace Elberix.Connector.Database.WELTADOR10.DbContext;

public class DbContextFactory : IDesignTimeDbContextFactory<DatabaseConnectorDbContext>
{
    public DatabaseConnectorDbContext CreateDbContext(string[] args)
    {
        var basePath = AppDomain.CurrentDomain.BaseDirectory;
        var config = new ConfigurationBuilder()
            .SetBasePath(basePath)
            .AddXmlFile("appsettings.xml")
            .AddUserSecrets<DbContextFactory>()
            .AddEnvironmentVariables()
            .Build();

        var connectionString = config.GetConnectionString("LocalDb");
        var options = new DbContextOptionsBuilder<DatabaseConnectorDbContext>();
        // Because these options are already configured, the context's OnConfiguring fallback is
        // skipped and no lazy-loading proxies are added.
        options.UseSqlServer(connectionString);
        // Keys from this provider exist only in memory, so nothing it protects can be read after
        // the process exits.
        var provider = new EphemeralDataProtectionProvider();
        return new DatabaseConnectorDbContext(config,
            new ConnectorServiceInformation { Species = "weltador10db", Id = Guid.Empty }, provider,
            options.Options);
    }
}
