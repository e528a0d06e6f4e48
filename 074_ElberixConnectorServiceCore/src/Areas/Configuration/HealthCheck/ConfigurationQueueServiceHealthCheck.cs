/*
 * Health check for the configuration queue service that passes the service to the shared queue
 * service check.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;

namespace Elberix.Connector.Service.Core.Areas.Configuration.HealthCheck
{
    public class ConfigurationQueueServiceHealthCheck : QueueServiceHealthCheckBase<IConfigurationQueueService>
    {
        public ConfigurationQueueServiceHealthCheck(IConfigurationQueueService queueService) : base(queueService)
        { }
    }
}
