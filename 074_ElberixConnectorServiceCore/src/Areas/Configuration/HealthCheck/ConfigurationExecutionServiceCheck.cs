/*
 * Health check for the configuration execution service that passes the service to the shared
 * worker manager check.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;

namespace Elberix.Connector.Service.Core.Areas.Configuration.HealthCheck
{
    public class ConfigurationExecutionServiceCheck : WorkerManagerHealthCheckBase<IConfigurationExecutionService>
    {
        public ConfigurationExecutionServiceCheck(IConfigurationExecutionService service) : base(service)
        { }
    }
}
