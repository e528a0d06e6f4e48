/*
 * Builds the startup for connectors whose operations come from a .NET assembly, layered on the API
 * connector startup. ConfigureServicesBase runs the inherited registrations first. It then records
 * the calling assembly and adds the metadata, execution, migration, known-type and availability
 * services that work from it. The class also names the live-logging category of the execution
 * service and supplies the known types. Configure sets up the base pipeline and then maps the
 * person import and export endpoints for TConfig.
 */
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Services;
using Elberix.Connector.Service.Core.Areas.Import;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Assembly.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;

using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Startup;

public abstract class AssemblyStartupBase<TConfig> : ApiConnectorStartupBase<TConfig>
    where TConfig : CoreConnectorConfigurationBase, new()
{
    protected AssemblyStartupBase(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration)
    {
    }

    /// <summary>
    ///     Configure services
    /// </summary>
    /// <param name="services"></param>
    protected override void ConfigureServicesBase<TDb>(IServiceCollection services, IConfiguration configuration, StartupOptions startupOptions = null)
    {
        // The base call must come first, so that the metadata queue and poll workers are
        // registered before the assembly-specific services that sit on top of them.
        base.ConfigureServicesBase<TDb>(services, configuration, startupOptions);

        // GetCallingAssembly returns the assembly of whatever method called this one. The
        // registered assembly therefore depends on where ConfigureServicesBase is invoked from,
        // and moving that call changes which assembly's operations are exposed.
        services.AddSingleton<IAssemblyBasedConnector>(new AssemblyBasedConnector
        {
            Assembly = Assembly.GetCallingAssembly()
        });

        services.AddSingleton<IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata>, AssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata>>();

        services.AddWorkerManager<IMetadataExecutionService, MetadataExecutionService<TConfig>, MetadataExecutionServiceCheck>(startupOptions);
        // The extension may register nothing when startupOptions says the execution worker should
        // not start.
        services.AddAssemblyExecutionService<TConfig>(startupOptions);

        services.AddSingleton<IMigrationService<TConfig>, AssemblyTaskMigrationService<TConfig>>();
        // This singleton is separate from the instance GetKnownTypes creates for itself.
        services.AddSingleton<IKnownTypeRepository, KnownTypeRepository>();

        services.AddSingleton<IOperationAvailabilityService<TConfig>, OperationAvailabilityService<TConfig>>();
        services.AddSingleton<IMetadataAvailabilityService<TConfig>, MetadataAvailabilityService<TConfig>>();
    }

    protected override EnabledCategory[] GetEnabledLiveLoggingCategories()
    {
        return [
            new EnabledCategory
            {
                // FullName of the open generic type ends in a backtick and an arity, as in
                // "AssemblyExecutionService`1". Splitting on the backtick keeps only the plain
                // type name. The type must carry LoggingCategoryAttribute, or the next line throws
                // NullReferenceException.
                Category = typeof(AssemblyExecutionService<>).FullName?.Split('`')[0],
                ShortName = typeof(AssemblyExecutionService<>).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
            }
        ];
    }

    protected void Configure<TDb>(IServiceScopeFactory scopedFactory,
        IApplicationBuilder app,
        IWebHostEnvironment env,
        IAssemblyBasedConnector assemblyBasedConnector,
        UserManager<IdentityUser> userManager,
        IConnectorServiceInformation connectorServiceInformation) where TDb : ConnectorDbContextBase
    {
        // The base pipeline is configured before the import and export routes are mapped onto it.
        ConfigureBase(app, env, userManager, connectorServiceInformation);
        app.MapPersonImportExport<TConfig>();
    }

    protected override IEnumerable<Type> GetKnownTypes()
    {
        // A new repository is built here rather than resolved from the container. The types are
        // yielded lazily, so each enumeration creates a fresh repository.
        IKnownTypeRepository knownTypeRepository = new KnownTypeRepository();

        foreach (Type type in knownTypeRepository.KnownTypes)
        {
            yield return type;
        }
    }
}
