/*
 * Entity Framework Core context for the AD connector on SQL Server. It adds the connector's
 * configuration rows and metadata availability records to the shared connector context. If the
 * caller has not already set the options, it falls back to the "LocalDb" connection string with
 * lazy-loading proxies.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.AD.DbContext;

public class ADConnectorDbContext : ConnectorDbContextBase
{
    public ADConnectorDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation, IDataProtectionProvider provider, DbContextOptions options) : base(connectorServiceInformation, provider, options)
    {
        Configuration = configuration;
    }
    public DbSet<Areas.Configuration.DBModel.ADConnectorConfiguration> Configurations { get; set; } = null!;


    public DbSet<Elberix.Connector.Service.Core.Areas.Metadata.Model.MetadataAvailability> MetadataAvailability { get; set; } = null!;

    protected readonly IConfiguration Configuration;

    /// <summary>
    /// Runs only when the options arrive unconfigured, so options supplied by a factory or by
    /// dependency injection take precedence over the configuration lookup.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        if (!options.IsConfigured)
        {
            var connectionString = Configuration.GetConnectionString("LocalDb");

            options.UseLazyLoadingProxies().UseSqlServer(connectionString);
        }
    }
    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        // The key combines Id and TST, so the same Id can appear in several rows as long as each
        // row has a different TST.
        builder.Entity<Areas.Configuration.DBModel.ADConnectorConfiguration>().HasKey(u => new
        {
            u.Id,
            u.TST
        })
            ;

    }
}
