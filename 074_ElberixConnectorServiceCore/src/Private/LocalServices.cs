/*
 * Sets up the core connector's local services and its storage. Configuration of species
 * "filesystem" carries only the shared base fields. ConnectorConfigurationCoreDb maps it to and
 * from rows in the Configurations set of CoreConnectorDbContext, keyed by Id and TST. That context
 * uses SQL Server, and its PostgreSQL and SQLite subclasses change only the provider picked when
 * no options were passed in; all of them read the "LocalDb" connection string. DbContextFactory
 * builds SQL Server contexts for migration and design-time use, while the validation and migration
 * services return fixed results without reading their input.
 */
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Shared.Configuration.Model;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore.Design;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Misc.Responses;
using Npgsql.EntityFrameworkCore.PostgreSQL;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;

namespace Elberix.Connector.Service.Core.Private
{
    /// <summary>
    /// Accepts any configuration. Both methods return completed tasks holding new default results,
    /// and read none of their arguments, the cancellation token included.
    /// </summary>
    internal class ConfigurationValidationService : IConfigurationValidationService<ConnectorConfigurationCore>
    {
        public Task<ConfigurationValidationResults> ValidateConfigurationAsync(ConnectorConfigurationCore configuration, bool isNewConfiguration, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ConfigurationValidationResults());
        }
        public Task<TestCredentialsResponse> TestCredentialsAsync(ConnectorConfigurationCore configuration, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            return Task.FromResult(new TestCredentialsResponse());
        }
    }
}
namespace Elberix.Connector.Service.Core.Private
{
    /// <summary>
    /// Configuration for the "filesystem" species that adds no settings of its own and declares
    /// that no authentication is needed.
    /// </summary>
    public class ConnectorConfigurationCore : CoreConnectorConfigurationBase
    {
        /// <summary>
        /// Mapping of legacy configuration
        /// </summary>
        protected override bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> configDictionary)
        {
            // Returns true for any name and any dictionary, empty or not, without reading either.
            return true;
        }

        public override string Species => "filesystem";
        public override bool RequiresAuthentication => false;

    }
}
namespace Elberix.Connector.Service.Core.Private
{
    /// <summary>
    /// Database row for ConnectorConfigurationCore. Both overrides only call the base, so a field
    /// added to the domain class is stored only if the base maps it or these methods are extended.
    /// </summary>
    public class ConnectorConfigurationCoreDb : ConnectorConfigurationBase<ConnectorConfigurationCore>
    {
        /// <summary>
        /// This configuration has no fields of its own: the shared ones are all a row holds.
        /// </summary>
        public override ConnectorConfigurationCore ToDomain(IDataProtector protector)
        {
            return base.ToDomain(protector);
        }

        public override void PopulateFromDomainObject(ConnectorConfigurationCore domainObject, IDataProtector protector)
        {
            base.PopulateFromDomainObject(domainObject, protector);
        }
    }
}
namespace Elberix.Connector.Service.Core.Private
{
    /// <summary>
    /// SQL Server context for connector configuration rows. It keeps the injected IConfiguration so
    /// OnConfiguring can look up the connection string when no provider was supplied.
    /// </summary>
    public class CoreConnectorDbContext : ConnectorDbContextBase
    {
        /// <summary>
        /// Protected so the PostgreSQL and SQLite subclasses read the same "LocalDb" setting.
        /// </summary>
        protected readonly IConfiguration Configuration;

        public CoreConnectorDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation, IDataProtectionProvider provider, Microsoft.EntityFrameworkCore.DbContextOptions options)
            : base(connectorServiceInformation, provider, options)
        {
            Configuration = configuration;
        }

        internal DbSet<ConnectorConfigurationCoreDb> Configurations { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // Skipped when the options already name a provider, as in DbContextFactory, which
            // calls UseSqlServer itself, so passed-in options always win over configuration.
            if (!options.IsConfigured)
            {
                var connectionString = Configuration.GetConnectionString("LocalDb");
                options.UseSqlServer(connectionString);
            }
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base mapping is applied first, and the composite key is then set on top of it.
            base.OnModelCreating(builder);
            // Id alone is not the key: several rows may share an Id as long as their TST differs,
            // and each Id and TST pair must be unique.
            builder.Entity<ConnectorConfigurationCoreDb>().HasKey(u => new { u.Id, u.TST });
        }
    }
}
namespace Elberix.Connector.Service.Core.Private
{
    internal class CoreConnectorPostgresDbContext : CoreConnectorDbContext
    {
        public CoreConnectorPostgresDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation, IDataProtectionProvider provider, DbContextOptions options)
            : base(configuration, connectorServiceInformation, provider, options)
        {

        }
        /// <summary>
        /// Replaces the base override without calling it, so an unconfigured context gets Npgsql
        /// and never SQL Server.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            if (!options.IsConfigured)
            {
                var connectionString = Configuration.GetConnectionString("LocalDb");
                options.UseNpgsql(connectionString);
            }
        }
    }
}
namespace Elberix.Connector.Service.Core.Private
{
    /// <summary>
    /// Like the PostgreSQL variant, this keeps the base model and swaps only the provider.
    /// </summary>
    internal class CoreConnectorSqliteDbContext : CoreConnectorDbContext
    {
        public CoreConnectorSqliteDbContext(IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation, IDataProtectionProvider provider, DbContextOptions options)
            : base(configuration, connectorServiceInformation, provider, options)
        {
            
        }
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            if (!options.IsConfigured)
            {
                var connectionString = Configuration.GetConnectionString("LocalDb");
                // A missing, empty or whitespace setting falls back to a file named connector.db,
                // so this variant runs without any configuration.
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    connectionString = @"Data Source=connector.db";
                }
                options.UseSqlite(connectionString);
            }
        }
    }
}
namespace Elberix.Connector.Service.Core.Private
{
    internal class DbContextFactory : IMigrationDbContextFactory<CoreConnectorDbContext>
    {
        /// <summary>
        /// Always builds a SQL Server context from the given connection string, whichever provider
        /// the running service uses. The configuration is empty and the data protection keys live
        /// only in memory, so anything protected through this context cannot be unprotected after
        /// the process ends.
        /// </summary>
        public CoreConnectorDbContext CreateDbContextForMigration(string connectionString, IConnectorServiceInformation connectorServiceInformation)
        {
            return new CoreConnectorDbContext(new ConfigurationBuilder().Build(), connectorServiceInformation, new EphemeralDataProtectionProvider(),
                new DbContextOptionsBuilder<CoreConnectorDbContext>().UseSqlServer(connectionString).Options);
        }


        public CoreConnectorDbContext CreateDbContext(string[] args)
        {
            // Reads appsettings.xml from the current directory, which must exist because it is not
            // marked optional. User secrets are added after it and override matching keys from the
            // file.
            var configRoot = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddXmlFile("appsettings.xml")
                .AddUserSecrets<DbContextFactory>()
                .Build();

            var connectionString = configRoot.GetConnectionString("LocalDb");

            var optionsBuilder = new DbContextOptionsBuilder<CoreConnectorDbContext>();
            optionsBuilder.UseSqlServer(connectionString);

            // Uses species "database" and Guid.Empty as service information, along with in-memory
            // data protection keys.
            return new CoreConnectorDbContext(configRoot, new ConnectorServiceInformation() { Species = "database", Id = Guid.Empty }, new EphemeralDataProtectionProvider(), optionsBuilder.Options);
        }
    }
}
namespace Elberix.Connector.Service.Core.Private
{
    internal class KnownTypeRepository : IKnownTypeRepository
    {
        public IEnumerable<Type> KnownTypes { get; }

    }
}
namespace Elberix.Connector.Service.Core.Private
{
    public class MigrationService<TConfig> : IMigrationService<TConfig> where TConfig : Elberix.Connector.Shared.Configuration.Model.ConnectorConfigurationBase
    {
        public Task<Areas.Migration.Model.MigrateTaskResults> UpgradeTask(string oldConfig, TConfig connectorConfiguration, string oldVersion, string byUser, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            // Reports that migration did not fail and gives null Results for every input, without
            // reading the old configuration or version.
            return Task.FromResult(new Areas.Migration.Model.MigrateTaskResults { Results = null, MigrationFailed = false});
        }
    }
}
