/*
 * Runs the response side of configuration synchronization: a worker manager whose workers are
 * HttpResponseWorker instances bound to the RemoteConfigurationChangeResponse endpoint kind and
 * the configuration queue. HttpResponseServiceBase supplies the shared services and cancellation
 * token; this class supplies only the name, the logging category and the worker factory.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Configuration;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

[LoggingCategory("ConfigurationResponseService")]
public class ConfigurationResponseService
(
    System.Net.Http.IHttpClientFactory httpClientFactory,
    IConfigurationQueueService configurationQueueService,
    IEventAggregator eventAggregator,
    IEnvironmentService environmentService,
    IKnownTypeRepository knownTypeRepository,
    ILogger<ConfigurationResponseService> logger,
    IScalingSettingsRepository scalingSettingsRepository)
    : HttpResponseServiceBase
    (
        configurationQueueService,
        eventAggregator,
        scalingSettingsRepository,
        knownTypeRepository,
        environmentService,
        logger), IConfigurationResponseService
{
    public const string LoggingCategoryKey = "ConfigurationResponseService";

    public override string Name => "Configuration response";
    
    public override string LoggingCategory => LoggingCategoryKey;

    /// <summary>
    /// Each new worker gets this manager, the base's EnvironmentService, KnownTypeRepository and
    /// CancellationToken, and the same configuration queue the poll service uses.
    /// </summary>
    protected override IWorker CreateNewWorker()
        => new ConfigurationResponseWorker(httpClientFactory,
        configurationQueueService,
        this.EnvironmentService,
        this.KnownTypeRepository,
        this.CancellationToken,
        logger,
        this,
        eventAggregator);

    /// <summary>
    /// Fixes the endpoint kind to RemoteConfigurationChangeResponse, the counterpart of the request
    /// kind the poll service handles, and sets the generic types to the configuration queue items
    /// and messages; all behaviour lives in HttpResponseWorker.
    /// </summary>
    private sealed class ConfigurationResponseWorker
    (
        System.Net.Http.IHttpClientFactory httpClientFactory,
        IConfigurationQueueService queueService,
        IEnvironmentService environmentService,
        IKnownTypeRepository knownTypeRepository,
        System.Threading.CancellationToken cancellationToken,
        ILogger logger,
        IWorkerManager manager,
        EventAggregator.IEventAggregator eventAggregator)
        : HttpResponseWorker
        <
            ConfigurationRequestQueueItem,
            ConfigurationResponseQueueItem,
            ConfigurationSynchronizationRequestMessage,
            ConfigurationSynchronizationResponseMessage
        >
        (EndpointKind.RemoteConfigurationChangeResponse,
        httpClientFactory,
        queueService,
        environmentService,
        knownTypeRepository,
        cancellationToken,
        logger,
        manager,
        eventAggregator);
}
