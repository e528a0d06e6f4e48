/*
 * Registers the AD connector's services and request pipeline on top of the shared connector
 * startup. It chooses between the SQL Server and SQLite contexts from CurrentDatabaseType. Both
 * methods branch on the same check, so the registered services and the configured pipeline use the
 * same context type. The other registrations are singletons for validation, import, export and
 * migration, plus navigation only when the UI is enabled.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ADConnectorConfigurationDBModel = Elberix.Connector.AD.Areas.Configuration.DBModel.ADConnectorConfiguration;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Configuration.Services;
using Elberix.Connector.AD.Areas.Export.Services;
using Elberix.Connector.AD.Areas.Import.Services;
using Elberix.Connector.AD.Areas.Migration.Services;
using Elberix.Connector.AD.DbContext;
using Elberix.Connector.AD.Pages;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Export.Services;
using Elberix.Connector.Service.Core.Areas.Import.Services;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Service.Core.Shared;
using Elberix.Connector.Service.Core.Startup;

namespace Elberix.Connector.AD;
/// <summary>
/// This is just a container object, to group things together.
/// </summary>
public class Startup : AssemblyStartupBase<ADConnectorConfiguration>
{
    /// <summary>
    /// Pretty self-explanatory, this is the constructor.
    /// </summary>
    /// <param name="env"></param>
    /// <param name="configuration"></param>
    public Startup(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration)
    {
    }
    /// <summary>
    /// Configure the services.
    /// </summary>
    /// <param name="services"></param>
    public void ConfigureServices(IServiceCollection services)
    {
        // Any database type other than SqlServer falls through to the SQLite context, not only
        // SQLite itself.
        if (CurrentDatabaseType == Service.Core.Areas.Management.Database.Model.DatabaseType.SqlServer)
        {
            ConfigureServicesBase<ADConnectorDbContext>(services, Configuration);
            // The repository's generic arguments pair the configuration model with its DB model
            // and with the same context type the base call above registered. As a singleton, one
            // repository instance serves the whole application.
            services.AddSingleton<IConfigurationRepository<ADConnectorConfiguration>, ConfigurationRepository<ADConnectorConfiguration, ADConnectorConfigurationDBModel, ADConnectorDbContext>>();

        }
        else
        {
            ConfigureServicesBase<ADConnectorSqliteDbContext>(services, Configuration);
            services.AddSingleton<IConfigurationRepository<ADConnectorConfiguration>, ConfigurationRepository<ADConnectorConfiguration, ADConnectorConfigurationDBModel, ADConnectorSqliteDbContext>>();
        }

        services.AddSingleton<IConfigurationValidationService<ADConnectorConfiguration>, ConfigurationValidationService>();

        // UIEnabled is nullable and null counts as false, so navigation entries are registered
        // only when it is explicitly true.
        if (UIEnabled != null && UIEnabled.Value)
        {
            services.AddSingleton<INavigationItemService, NavigationItemService>();


        }

        // The importer is typed by the connector configuration, while the exporter interface takes
        // no configuration type argument.
        services.AddSingleton<IAssemblyBasedPersonImporter<ADConnectorConfiguration>, PersonImporter>();

        services.AddSingleton<IAssemblyBasedPersonExporter, PersonExporter>();

        services.AddSingleton<IMigrationService<ADConnectorConfiguration>, ADConnectorTaskMigrationService>();
    }
    /// <summary>
    /// And this is actually the only method called from the host.
    /// </summary>
    /// <param name="scopedFactory"></param>
    /// <param name="app"></param>
    /// <param name="env"></param>
    /// <param name="assemblyBasedConnector"></param>
    /// <param name="userManager"></param>
    /// <param name="connectorServiceInformation"></param>
    public void Configure(IServiceScopeFactory scopedFactory, IApplicationBuilder app, IWebHostEnvironment env, IAssemblyBasedConnector assemblyBasedConnector, UserManager<IdentityUser> userManager, IConnectorServiceInformation connectorServiceInformation)
    {
        // Returning here keeps the SQLite setup below for the other database types only.
        if (CurrentDatabaseType == Service.Core.Areas.Management.Database.Model.DatabaseType.SqlServer)
        {
            base.Configure<ADConnectorDbContext>(scopedFactory, app, env, assemblyBasedConnector, userManager, connectorServiceInformation);
            return;
        }
        base.Configure<ADConnectorSqliteDbContext>(scopedFactory, app, env, assemblyBasedConnector, userManager, connectorServiceInformation);
    }


}
