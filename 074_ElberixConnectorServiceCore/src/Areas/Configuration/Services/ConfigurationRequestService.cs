/*
 * Provides two IConfigurationRequestService implementations. NullConfigurationRequestService does
 * nothing: it reports Running, zero workers and zero partners, and its control methods are empty.
 * ConfigurationHttpPollService is a worker manager for the RemoteConfigurationChangeRequest
 * endpoint kind. Its CreateNewWorker hook checks the given endpoint and builds a
 * ConfigurationPollWorker, which takes all its behaviour from HttpPollWorkerBase, bound to the
 * configuration queue and that endpoint.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Configuration;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

[LoggingCategory("ConfigurationPollService")]
public class NullConfigurationRequestService : IConfigurationRequestService
{
    /// <summary>
    /// Default scaling and Running status are fixed values that nothing in this class changes.
    /// </summary>
    public ServiceScalingSettings ScalingSettings => ServiceScalingSettings.Default;

    public string Name => "NullConfigurationRequestService";

    public string LoggingCategory => "ConfigurationPollService";

    public WorkerManagerStatus Status => WorkerManagerStatus.Running;

    public void Start()
    {
    }

    public void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped)
    {
    }

    public int CurrentlyRunningWorkers => 0;

    /// <summary>
    /// Nothing in this class raises these events, so their subscribers are never notified.
    /// </summary>
    public event EventHandler<int>? RunningWorkersChanged;
    public event EventHandler? StatusChanged;

    public void AddWorkerError(Guid workerId, Guid correlationId, string error)
    {
    }

    /// <summary>
    /// Returns a new empty list on each call, so recorded errors are never kept.
    /// </summary>
    public List<WorkerError> GetWorkerErrors() => new();

    public System.Collections.Generic.IList<IWorker> Workers { get; } = new List<IWorker>();

    public bool WorkerLoggingEnabled { get; set; }

    public void StopObsoleteWorkers(IPartner serverEndpoint, HttpEndpoint endpoint)
    {
    }

    public void StopWorkers(IPartner serverEndpoint)
    {
    }

    public void EnsureNotIdle(HttpEndpoint endpoint)
    {
    }

/// <summary>
/// Always zero, in line with the empty Workers list.
/// </summary>
public int NumberOfPartners => 0;
}

[LoggingCategory("ConfigurationPollService")]
public class ConfigurationHttpPollService(
    IEventAggregator eventAggregator,
    IPartnerManagementQueueService partnerQueueService,
    IScalingSettingsRepository scalingSettingsRepository,
    IConfigurationQueueService queueService,
    IKnownTypeRepository knownTypeRepository,
    System.Net.Http.IHttpClientFactory httpClientFactory,
    IEnvironmentService environmentService,
    IRequestContextFactory requestContextFactory,
    ILogger<ConfigurationHttpPollService> logger)
    : HttpWorkerManagerServiceBase(
        eventAggregator,
        partnerQueueService,
        logger,
        scalingSettingsRepository,
        knownTypeRepository,
        environmentService,
        requestContextFactory), IConfigurationRequestService
{
    /// <summary>
    /// Kept as a constant so LoggingCategory returns the same name as the class attribute.
    /// </summary>
    public const string LoggingCategoryKey = "ConfigurationPollService";


    public override string Name => "Configuration poll";
    
    /// <summary>
    /// Endpoint kind this manager handles; CreateNewWorker rejects endpoints of any other kind.
    /// </summary>
    public override EndpointKind EndpointKind => EndpointKind.RemoteConfigurationChangeRequest;

    public override string LoggingCategory => LoggingCategoryKey;

    /// <summary>
    /// Throws GenericConfigurationException for a null endpoint or one of a different kind, so a
    /// worker is only made for a RemoteConfigurationChangeRequest poll endpoint.
    /// </summary>
    protected override IWorker CreateNewWorker(HttpEndpoint? pollEndpointIfApplicableOrNull = null)
    {
        if(pollEndpointIfApplicableOrNull == null)
        {
            throw new GenericConfigurationException("ConfigurationPollService needs a poll endpoint");
        }

        if(pollEndpointIfApplicableOrNull.EndpointKind != this.EndpointKind)
        {
            throw new GenericConfigurationException("ConfigurationPollService needs a poll endpoint of kind RemoteConfigurationChangeRequest");
        }

        // The worker receives this manager itself and the manager's CancellationToken, plus the
        // configuration queue shared with the response service.
        return new ConfigurationPollWorker(
            httpClientFactory,
            queueService,
            pollEndpointIfApplicableOrNull,
            KnownTypeRepository,
            EnvironmentService,
            RequestContextFactory,
            logger,
            this,
            eventAggregator,
            CancellationToken);
    }

    /// <summary>
    /// Adds nothing of its own: it fixes the generic types to the configuration queue items and
    /// messages and forwards its arguments to HttpPollWorkerBase in that base's parameter order.
    /// </summary>
    private sealed class ConfigurationPollWorker
    (
        System.Net.Http.IHttpClientFactory httpClientFactory,
        IConfigurationQueueService queueService,
        HttpEndpoint pollEndpoint,
        IKnownTypeRepository typeRepository,
        IEnvironmentService environmentService,
        IRequestContextFactory requestContextFactory,
        ILogger logger,
        IWorkerManager manager,
        EventAggregator.IEventAggregator
        eventAggregator,
        System.Threading.CancellationToken cancellationToken)
        : HttpPollWorkerBase
        <
            ConfigurationRequestQueueItem,
            ConfigurationResponseQueueItem,
            ConfigurationSynchronizationRequestMessage,
            ConfigurationSynchronizationResponseMessage
        >(
            httpClientFactory,
            queueService,
            pollEndpoint,
            environmentService,
            requestContextFactory,
            typeRepository,
            logger,
            manager,
            eventAggregator,
            cancellationToken);
}
