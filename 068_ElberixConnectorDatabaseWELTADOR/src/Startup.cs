/*
 * Sets up the WELTADOR 9 connector service on the shared service core. ConfigureServices chooses
 * the store context by database type and, through AddStore, lets the base class prepare its
 * services for that context. It then registers a configuration repository over it and wraps it in
 * a tracing decorator. Validation, migration, known-type and UI services follow for either store,
 * and Configure defers entirely to the base.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Services;
using Elberix.Connector.Database.WELTADOR9.DbContext;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Service.Core.Startup;

namespace Elberix.Connector.Database.WELTADOR9;

/// <summary>
/// The WELTADOR 9 connector service: the service core with this connector's configuration store,
/// pages and validation. SQL Server when DbKind says so, else SQLite.
/// </summary>
public class Startup : Elberix.Connector.Service.Core.Startup.StartupBase<WELTADOR9DatabaseConnectorConfiguration>
{
    public Startup(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration)
    {
    }

    public void ConfigureServices(IServiceCollection services)
    {
        // Any database type but SqlServer, not only SQLite, ends up on the SQLite context.
        if (CurrentDatabaseType == DatabaseType.SqlServer)
            AddStore<DatabaseConnectorDbContext>(services);
        else
            AddStore<DatabaseConnectorSqliteDbContext>(services);
        services.AddSingleton<IConfigurationValidationService<WELTADOR9DatabaseConnectorConfiguration>, ConfigurationValidationService>();
        // Legacy tasks are migrated by the net48 runtime (072), not part of this host: none here.
        services.AddSingleton<IMigrationService<WELTADOR9DatabaseConnectorConfiguration>, Elberix.Connector.Service.Core.Private.MigrationService<WELTADOR9DatabaseConnectorConfiguration>>();
        services.AddSingleton<IKnownTypeRepository, KnownTypeRepository>();
        // Scoped, unlike the singletons above: each scope, such as a request, gets its own UI
        // service.
        services.AddScoped<Elberix.Connector.Service.Core.Shared.IUIService, Elberix.Connector.Service.Core.Shared.UIService>();
    }

    /// <summary>
    /// TDb can be either context because the SQLite one derives from the SQL Server one; it is
    /// passed on as the repository's context type argument.
    /// </summary>
    private void AddStore<TDb>(IServiceCollection services) where TDb : DatabaseConnectorDbContext
    {
        ConfigureServicesBase<TDb>(services, Configuration);
        services.AddSingleton<IConfigurationRepository<WELTADOR9DatabaseConnectorConfiguration>,
            ConfigurationRepository<WELTADOR9DatabaseConnectorConfiguration, WELTADOR9DatabaseConnectorConfigurationDb, TDb>>();
        // Wraps the repository registered just above, so the order of these two calls matters:
        // resolving the interface returns the tracing decorator.
        services.Decorate<IConfigurationRepository<WELTADOR9DatabaseConnectorConfiguration>, ConfigurationRepositoryTracingDecorator<WELTADOR9DatabaseConnectorConfiguration>>();
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, UserManager<IdentityUser> userManager,
        IConnectorServiceInformation connectorServiceInformation)
    {
        ConfigureBase(app, env, userManager, connectorServiceInformation);
    }

    /// <summary>
    /// Yields nothing, so this connector contributes no known types beyond the core's.
    /// </summary>
    protected override IEnumerable<Type> GetKnownTypes()
    {
        yield break;
    }
}
