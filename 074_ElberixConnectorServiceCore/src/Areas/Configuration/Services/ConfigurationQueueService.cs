/*
 * Binds the generic queue service to the configuration request and response queue items and
 * synchronization messages; the poll and response services both take it as
 * IConfigurationQueueService.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Shared.Configuration;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

public class ConfigurationQueueService(
    ILogger<ConfigurationQueueService> logger,
    IEventAggregator eventAggregator,
    IQueueRuntimeSettingsRepository runtimeSettingsRepository,
    IKnownTypeRepository knownTypeRepository)
    : QueueServiceBase
        <
            ConfigurationRequestQueueItem,
            ConfigurationResponseQueueItem,
            ConfigurationSynchronizationRequestMessage,
            ConfigurationSynchronizationResponseMessage
        >
        (logger, eventAggregator, runtimeSettingsRepository, knownTypeRepository), IConfigurationQueueService
{
    /// <summary>
    /// Name identifying this queue; every other behaviour comes from QueueServiceBase.
    /// </summary>
    public override string Name => "Configuration";
}
