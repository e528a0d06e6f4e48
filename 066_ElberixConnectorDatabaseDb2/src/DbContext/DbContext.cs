/*
 * Defines the Entity Framework Core context that stores the Db2 connector's configurations, as a
 * SQL Server class and a SQLite subclass that shares its model and only swaps the provider. Both
 * read the "LocalDb" connection string from configuration, but only when the options given to the
 * constructor have not already configured a provider. Options built by the design-time factories
 * already carry a provider, so this step is skipped for them.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;
using System.Data.Common;

namespace Elberix.Connector.Database.Db2.DbContext
{
    public class DatabaseConnectorDbContext : ConnectorDbContextBase
    {
        /// <summary>
        /// Read by OnConfiguring in both this class and the SQLite subclass to find the "LocalDb"
        /// connection string.
        /// </summary>
        protected readonly IConfiguration Configuration;

        public DatabaseConnectorDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation,
            IDataProtectionProvider provider,
            DbContextOptions options)
            : base(connectorServiceInformation, provider, options)
        {
            Configuration = configuration;
        }

        public DbSet<Db2DatabaseConnectorConfigurationDb> Configurations { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // IsConfigured becomes true once the injected options name a provider, and then this
            // fallback does nothing. Lazy-loading proxies need navigation properties to be
            // virtual.
            if (!options.IsConfigured)
            {
                var connectionString = Configuration.GetConnectionString("LocalDb");

                options
                    .UseLazyLoadingProxies()
                    .UseSqlServer(connectionString);
            }
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);

            // Both entities use a composite key of Id and TST, so two rows with the same Id are
            // kept apart by TST.
            builder
            .Entity<Db2DatabaseConnectorConfigurationDb>()
            .HasKey(u => new { u.Id, u.TST });

            builder
                .Entity<AdvancedConfigurationDb>()
                .HasKey(u => new { u.Id, u.TST });
        }
    }

    public class DatabaseConnectorSqliteDbContext : DatabaseConnectorDbContext
    {
        public DatabaseConnectorSqliteDbContext(IConfiguration configuration,
            IConnectorServiceInformation connectorServiceInformation, 
            IDataProtectionProvider provider,
            DbContextOptions options)
            : base(configuration, connectorServiceInformation, provider, options)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            if (options.IsConfigured)
            {
                return;
            }

            var connectionString = GetRootedSqliteConnectionString(Configuration.GetConnectionString("LocalDb"));

            // A missing or whitespace-only result falls back to a file named connector.db.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                connectionString = "Data Source=connector.db";
            }

            options
                .UseLazyLoadingProxies()
                .UseSqlite(connectionString);
        }
    }
}
