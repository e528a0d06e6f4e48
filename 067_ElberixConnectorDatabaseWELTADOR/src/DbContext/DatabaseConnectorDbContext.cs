/*
 * Defines the Entity Framework Core context that stores the connector's configuration records in
 * SQL Server. It extends the shared connector base context, which receives the service information
 * and data protection provider, and adds one entity set with a two-column key.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Database.WELTADOR10.DbContext;

public class DatabaseConnectorDbContext : ConnectorDbContextBase
{
    protected readonly IConfiguration Configuration;

    public DatabaseConnectorDbContext(
        IConfiguration configuration,
        IConnectorServiceInformation connectorServiceInformation,
        IDataProtectionProvider provider,
        DbContextOptions options)
        : base(connectorServiceInformation, provider, options)
    {
        Configuration = configuration;
    }

    internal DbSet<WELTADOR10DatabaseConnectorConfigurationDb> Configurations { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // Options already configured by the caller are kept; only when none are configured is the
        // LocalDb connection string read from configuration.
        if (!options.IsConfigured)
        {
            var connectionString = Configuration.GetConnectionString("LocalDb");
            options.UseLazyLoadingProxies().UseSqlServer(connectionString);
        }
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        // Composite key: one Id may appear in several rows that differ in TST, but a repeated Id
        // and TST pair is rejected.
        builder
            .Entity<WELTADOR10DatabaseConnectorConfigurationDb>()
            .HasKey(u => new { u.Id, u.TST });
    }
}
