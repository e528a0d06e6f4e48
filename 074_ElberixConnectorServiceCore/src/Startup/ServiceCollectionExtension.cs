/*
 * Registers the assembly execution service as an IWorkerManager singleton. The same instance is
 * also exposed as IExecutionService and IHostedService, so all three roles resolve to one object
 * and the host starts that object.
 */
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Startup;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddAssemblyExecutionService<T>(
        this IServiceCollection services,
        StartupOptions startupOptions = null)
    where T : CoreConnectorConfigurationBase
    {
        // Null options register the service unconditionally. When options are given, they can opt
        // the execution worker out, and nothing is added.
        if (startupOptions != null && !startupOptions.ShouldStartWorkerManager<IExecutionService>())
        {
            return services;
        }
        services.AddSingleton<IWorkerManager, AssemblyExecutionService<T>>();

        // Picks the AssemblyExecutionService<T> from all registered worker managers. If none of
        // them is of that exact type, the result is null.
        services.AddSingleton<IExecutionService>(provider =>
            provider.GetServices<IWorkerManager>()
                .ToList()
                .FirstOrDefault(service => service is AssemblyExecutionService<T>) as AssemblyExecutionService<T>);

        // Resolves through IExecutionService, which in turn resolves the worker manager. The
        // hosted service is therefore the same singleton instance, not a second copy.
        services.AddSingleton<IHostedService>(provider =>
            provider.GetServices<IExecutionService>()
                .ToList()
                .FirstOrDefault(service => service is AssemblyExecutionService<T>) as AssemblyExecutionService<T>);

        return services;
    }
}
