/*
 * Sets up dependency injection and the request pipeline for the core connector service on top of a
 * generic base startup. ConfigureServices first picks a database provider. It registers the
 * matching Entity Framework context through the base setup and a configuration repository typed on
 * that same context, wrapped in a tracing decorator. Provider-independent singletons follow.
 * Configure hands the pipeline to the base, and this startup adds no known types of its own.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Service.Core.Startup;

namespace Elberix.Connector.Service.Core.Private;

public class Startup : Elberix.Connector.Service.Core.Startup.StartupBase<ConnectorConfigurationCore>
{
    public Startup(IWebHostEnvironment env, IConfiguration configuration) :
        base(env, configuration)
    {

    }

    public void ConfigureServices(IServiceCollection services)
    {
        // The provider comes from the base's CurrentDatabaseType. Any value other than the three
        // listed throws NotSupportedException, so the host fails to start instead of running
        // without a database.
        switch (CurrentDatabaseType)
        {
            case DatabaseType.SqlServer:
                UseSqlServerDatabase(services);
                break;
            case DatabaseType.Sqlite:
                UseSqliteDatabase(services);
                break;
            case DatabaseType.Postgres:
                UsePostgresDatabase(services);
                break;
            default:
                throw new NotSupportedException("Database type not supported");
        }
        services.AddSingleton<IConfigurationValidationService<ConnectorConfigurationCore>, ConfigurationValidationService>();
        services.AddSingleton<IMigrationService<ConnectorConfigurationCore>, MigrationService<ConnectorConfigurationCore>>();
        services.AddSingleton<IConfigurationValidationService<ConnectorConfigurationCore>, ConfigurationValidationService>();
        services.AddSingleton<IMigrationService<ConnectorConfigurationCore>, MigrationService<ConnectorConfigurationCore>>();
        services.AddSingleton<IKnownTypeRepository, KnownTypeRepository>();
        services.AddSingleton<Areas.Management.Database.DbContext.IMigrationDbFactoryProvider, MigrationDbFactoryProvider>();
    }
    
    private void UseSqliteDatabase(IServiceCollection services)
    {
        // The generic argument picks the SQLite context for the base's shared registrations. The
        // repository below is typed on the same context, so both use one provider.
        ConfigureServicesBase<CoreConnectorSqliteDbContext>(services,Configuration);
        services.AddSingleton<IConfigurationRepository<ConnectorConfigurationCore>,ConfigurationRepository<ConnectorConfigurationCore,ConnectorConfigurationCoreDb,CoreConnectorSqliteDbContext>>();
        // Decorate wraps the registration made on the line before, so it must stay after
        // AddSingleton. Callers resolving IConfigurationRepository then reach the tracing
        // decorator first.
        services.Decorate<IConfigurationRepository<ConnectorConfigurationCore>, ConfigurationRepositoryTracingDecorator<ConnectorConfigurationCore>>();
    }
    private void UseSqlServerDatabase(IServiceCollection services)
    {
        ConfigureServicesBase<CoreConnectorDbContext>(services,Configuration);
        services.AddSingleton<IConfigurationRepository<ConnectorConfigurationCore>,ConfigurationRepository<ConnectorConfigurationCore,ConnectorConfigurationCoreDb,CoreConnectorDbContext>>();
        services.Decorate<IConfigurationRepository<ConnectorConfigurationCore>, ConfigurationRepositoryTracingDecorator<ConnectorConfigurationCore>>();
    }
    private void UsePostgresDatabase(IServiceCollection services)
    {
        ConfigureServicesBase< CoreConnectorPostgresDbContext>(services,Configuration);
        services.AddSingleton<IConfigurationRepository<ConnectorConfigurationCore>,ConfigurationRepository<ConnectorConfigurationCore,ConnectorConfigurationCoreDb,CoreConnectorPostgresDbContext>>();
        services.Decorate<IConfigurationRepository<ConnectorConfigurationCore>, ConfigurationRepositoryTracingDecorator<ConnectorConfigurationCore>>();
    }

    /// <summary>
    /// ASP.NET Core resolves the UserManager and the service information from the container when it
    /// calls Configure, and all arguments are forwarded unchanged to the base.
    /// </summary>
    public void Configure(IApplicationBuilder app,
        IWebHostEnvironment env, UserManager<IdentityUser> userManager, IConnectorServiceInformation connectorServiceInformation)
    {
        ConfigureBase(app, env, userManager, connectorServiceInformation);
    }

    /// <summary>
    /// Returns an empty sequence, so this startup contributes no known types to whatever the base
    /// collects.
    /// </summary>
    protected override IEnumerable<Type> GetKnownTypes()
    {
        yield break;
    }
}
