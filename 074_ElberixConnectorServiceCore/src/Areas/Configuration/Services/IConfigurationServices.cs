/*
 * Names the configuration area's queue and worker managers as interfaces of their own, binding the
 * generic queue service to configuration request and response items and messages.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Configuration;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services
{
    public interface IConfigurationQueueService : IQueueService<ConfigurationRequestQueueItem, ConfigurationResponseQueueItem, ConfigurationSynchronizationRequestMessage, ConfigurationSynchronizationResponseMessage>
    {
    }

    /// <summary>The worker manager that applies configuration changes sent by the partners.</summary>
    public interface IConfigurationExecutionService : IWorkerManager
    {
    }

    /// <summary>
    /// Extends the request-consumer manager rather than the plain worker manager the other two use.
    /// </summary>
    public interface IConfigurationRequestService : IRequestConsumerWorkerManager
    {
    }

    public interface IConfigurationResponseService : IWorkerManager
    {
    }
}
