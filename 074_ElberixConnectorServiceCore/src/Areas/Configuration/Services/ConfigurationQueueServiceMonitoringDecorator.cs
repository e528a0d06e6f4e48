/*
 * Monitoring decorator for the configuration queue service. It wraps another
 * IConfigurationQueueService and passes it, the monitoring settings repository and a logger to the
 * shared queue monitoring base. The generic arguments are fixed to the configuration queue items
 * and synchronization messages, and the class adds no behaviour of its own.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Shared.Configuration;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services
{
    public class ConfigurationQueueServiceMonitoringDecorator : QueueServiceMonitoringDecoratorBase<ConfigurationRequestQueueItem, ConfigurationResponseQueueItem, ConfigurationSynchronizationRequestMessage, ConfigurationSynchronizationResponseMessage>, IConfigurationQueueService
    {
        public ConfigurationQueueServiceMonitoringDecorator(IConfigurationQueueService actualService, IQueueMonitoringSettingsRepository monitoringSettingsRepository, ILogger<ConfigurationQueueServiceMonitoringDecorator> logger) : base(actualService, monitoringSettingsRepository, logger)
        {
        }
    }
}
