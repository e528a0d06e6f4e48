/*
 * Sqlite variant of the connector context: it inherits the configuration entity set and composite
 * key and replaces only the provider choice.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Database.WELTADOR10.DbContext;

public class DatabaseConnectorSqliteDbContext : DatabaseConnectorDbContext
{
    public DatabaseConnectorSqliteDbContext(
        IConfiguration configuration,
        IConnectorServiceInformation connectorServiceInformation,
        IDataProtectionProvider provider,
        DbContextOptions options)
        : base(configuration, connectorServiceInformation, provider, options)
    {
    }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // Options configured by the caller are left untouched.
        if (options.IsConfigured)
            return;

        // The base SQL Server setup is never called here, and the LocalDb string passes through
        // GetRootedSqliteConnectionString before use.
        var connectionString = GetRootedSqliteConnectionString(Configuration.GetConnectionString("LocalDb"));
        options.UseLazyLoadingProxies().UseSqlite(connectionString);
    }
}
