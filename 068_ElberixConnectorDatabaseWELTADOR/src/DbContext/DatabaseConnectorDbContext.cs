/*
 * EF Core contexts for the connector service's store. The base context adds the configurations
 * set, keyed on Id and TST together, on top of the core's model. The SQLite subclass keeps that
 * model and changes only the fallback provider, turning the same LocalDb connection string into a
 * rooted SQLite one first.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Database.WELTADOR9.DbContext;

/// <summary>
/// The WELTADOR 9 service's store (its migrations name these contexts): the service core's tables
/// and the configurations, on SQL Server (LocalDb) unless options come configured.
/// </summary>
public class DatabaseConnectorDbContext : ConnectorDbContextBase
{
    /// <summary>
    /// Kept so that OnConfiguring, here and in the SQLite subclass, can read the connection string.
    /// </summary>
    protected readonly IConfiguration Configuration;

    public DatabaseConnectorDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation,
        IDataProtectionProvider provider, DbContextOptions options)
        : base(connectorServiceInformation, provider, options)
    {
        Configuration = configuration;
    }

    internal DbSet<WELTADOR9DatabaseConnectorConfigurationDb> Configurations { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // Options configured by the caller win; only an unconfigured builder gets the lazy-loading
        // proxies and provider set here.
        if (!options.IsConfigured)
            options.UseLazyLoadingProxies().UseSqlServer(Configuration.GetConnectionString("LocalDb"));
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call comes first, so the core's tables are in the model before this entity's
        // key is set.
        base.OnModelCreating(builder);
        // Composite key: two rows may share an Id as long as their TST differs, e.g. (5, a) and
        // (5, b).
        builder.Entity<WELTADOR9DatabaseConnectorConfigurationDb>().HasKey(u => new { u.Id, u.TST });
    }
}

/// <summary>The same store on SQLite.</summary>
public class DatabaseConnectorSqliteDbContext : DatabaseConnectorDbContext
{
    public DatabaseConnectorSqliteDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation,
        IDataProtectionProvider provider, DbContextOptions options)
        : base(configuration, connectorServiceInformation, provider, options)
    {
    }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // Same fallback as the base context, but on SQLite, with the connection string made rooted
        // before use.
        if (!options.IsConfigured)
            options.UseLazyLoadingProxies().UseSqlite(GetRootedSqliteConnectionString(Configuration.GetConnectionString("LocalDb")));
    }
}
