/*
 * Health check for the configuration request service that passes the service to the shared
 * request-consumer worker check.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;

namespace Elberix.Connector.Service.Core.Areas.Configuration.HealthCheck
{
    public class ConfigurationRequestServiceCheck : RequestConsumerWorkerManagerHealthCheckBase<IConfigurationRequestService>
    {
        public ConfigurationRequestServiceCheck(IConfigurationRequestService service) : base(service)
        { }
    }
}
