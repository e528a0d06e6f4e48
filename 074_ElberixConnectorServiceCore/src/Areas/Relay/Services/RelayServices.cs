/*
 * Carries relayed requests through the service. A relay poll worker fetches RelayMessages from a
 * partner's RelayRequested endpoint into the relay queue. An execution worker takes each one,
 * unwraps the inner request, hands it to the registered queue service that handles its type, waits
 * for that answer and wraps it in a RelayMessageResponse. A response worker then sends the result
 * to the partner's RelayResponse endpoint. NullRelayRequestService fills the request-service role
 * without polling anything.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Relay.Services
{
    /// <summary>
    /// Relayed messages: a RelayMessage wraps a request for one of the other queues (execution,
    /// configuration, metadata, misc); its answer goes back wrapped the same way.
    /// </summary>
    public interface IRelayQueueService : IQueueService<RelayRequestQueueItem, RelayResponseQueueItem, RelayMessage, RelayMessageResponse>
    {
    }

    /// <summary>
    /// The three worker-manager roles of the relay area each get their own type, so each can be
    /// registered and health-checked apart.
    /// </summary>
    public interface IRelayExecutionService : IWorkerManager
    {
    }

    public interface IRelayRequestService : IRequestConsumerWorkerManager
    {
    }

    public interface IRelayResponseService : IWorkerManager
    {
    }

    /// <summary>
    /// Shows the wrapped message type and correlation id in the debugger.
    /// </summary>
    [DebuggerDisplay("Relay request, Type: {Message.MessageType}, CorrelationId: {Message.CorrelationId}")]
    public class RelayRequestQueueItem : QueueItem<RelayMessage>
    {
    }

    public class RelayResponseQueueItem : QueueItem<RelayMessageResponse>
    {
    }

    /// <summary>
    /// All queue behaviour comes from QueueServiceBase; this class only closes its type arguments
    /// and names the queue.
    /// </summary>
    public class RelayQueueService(
        ILogger<RelayQueueService> logger,
        IEventAggregator eventAggregator,
        IQueueRuntimeSettingsRepository runtimeSettingsRepository,
        IKnownTypeRepository knownTypeRepository)
        : QueueServiceBase<RelayRequestQueueItem, RelayResponseQueueItem, RelayMessage, RelayMessageResponse>(logger, eventAggregator, runtimeSettingsRepository, knownTypeRepository), IRelayQueueService
    {
        public override string Name => "Relay";
    }

    /// <summary>
    /// Wraps actualService through the base decorator and can be registered as IRelayQueueService
    /// in its place.
    /// </summary>
    public class RelayQueueServiceMonitoringDecorator(IRelayQueueService actualService, IQueueMonitoringSettingsRepository monitoringSettingsRepository, ILogger<RelayQueueServiceMonitoringDecorator> logger)
        : QueueServiceMonitoringDecoratorBase<RelayRequestQueueItem, RelayResponseQueueItem, RelayMessage, RelayMessageResponse>(actualService, monitoringSettingsRepository, logger), IRelayQueueService;

    /// <summary>
    /// Takes relayed messages from the relay queue, hands each to the queue that handles the
    /// wrapped request type and waits for its answer.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public class RelayExecutionService(
        IRelayQueueService relayQueueService,
        IQueueServiceManager queueServiceManager,
        IKnownTypeRepository knownTypeRepository,
        IEnvironmentService environmentService,
        IEventAggregator eventAggregator,
        ILogger<RelayExecutionService> logger,
        IScalingSettingsRepository scalingSettingsRepository)
        : ExecutionServiceBase(relayQueueService, logger, eventAggregator, environmentService, scalingSettingsRepository), IRelayExecutionService
    {
        /// <summary>
        /// Kept equal in the attribute and in LoggingCategory.
        /// </summary>
        public const string LoggingCategoryKey = "RelayExecutionService";

        public override string Name => "Relay Execution";

        public override string LoggingCategory => LoggingCategoryKey;

        /// <summary>
        /// Each worker gets the queue service manager so it can reach every other queue, along with
        /// the manager's logger, aggregator and token.
        /// </summary>
        protected override IWorker CreateNewWorker()
            => new RelayExecutionWorker(relayQueueService, queueServiceManager, knownTypeRepository, this, EnvironmentService, Logger, EventAggregator, CancellationToken);

        private sealed class RelayExecutionWorker(
            IRelayQueueService queueService,
            IQueueServiceManager queueServiceManager,
            IKnownTypeRepository knownTypeRepository,
            IWorkerManager manager,
            IEnvironmentService environmentService,
            ILogger logger,
            IEventAggregator eventAggregator,
            CancellationToken cancellationToken)
            : QueueWorkerBase<RelayRequestQueueItem, RelayResponseQueueItem, RelayMessage, RelayMessageResponse>(queueService, manager, environmentService, logger, eventAggregator, cancellationToken)
        {
            /// <summary>
            /// An unhandled request type does not throw; it gets a failed response instead. For
            /// example, a relayed request whose inner message no queue handles comes back with
            /// HasFailed true, the same CorrelationId and an error naming the type.
            /// </summary>
            protected override async Task<RelayMessageResponse> InternalDoJob(RelayMessage request, IRequestContext requestContext, CancellationToken cancellationToken)
            {
                // The inner message is deserialized with the known types, and its runtime type,
                // not the wrapper's, decides which queue gets it.
                var requestType = request.GetMessage(knownTypeRepository.KnownTypes).GetType();
                // The first queue service whose HandlesRequestsOfType matches wins, so the order
                // of QueueServices decides between several that match.
                var handler = queueServiceManager.QueueServices.FirstOrDefault(q => q.HandlesRequestsOfType(requestType));
                if (handler == null)
                {
                    return new RelayMessageResponse
                    {
                        CorrelationId = request.CorrelationId,
                        HasFailed = true,
                        ErrorMessage = $"No queue handles {requestType.FullName}",
                        CreationTime = EnvironmentService.DateTimeService.UtcNow
                    };
                }

                // The worker awaits the handling queue's answer here, so each relayed request
                // holds one relay worker for the whole inner job.
                var answer = await handler.EnqueueRelayMessageAndWaitForResponse(request, requestContext, cancellationToken);
                // The answer takes the request's Origin and ConnectorId, so it carries back the
                // same routing data the request brought.
                answer.Origin = request.Origin;
                answer.ConnectorId = request.ConnectorId;
                // The wrapper reuses the relay request's CorrelationId so the response can be
                // matched to it; CreationTime comes from the environment's clock.
                return new RelayMessageResponse
                {
                    CorrelationId = request.CorrelationId,
                    Message = answer,
                    CreationTime = EnvironmentService.DateTimeService.UtcNow
                };
            }
        }
    }

    /// <summary>
    /// Polls the partners' RelayRequested endpoints and queues the relayed messages.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public class RelayHttpPollService(
        IEventAggregator eventAggregator,
        IPartnerManagementQueueService partnerQueueService,
        IScalingSettingsRepository scalingSettingsRepository,
        IRelayQueueService queue,
        IKnownTypeRepository knownTypeRepository,
        IHttpClientFactory httpClientFactory,
        IEnvironmentService environmentService,
        IRequestContextFactory requestContextFactory,
        ILogger<RelayHttpPollService> logger)
        : HttpWorkerManagerServiceBase(eventAggregator, partnerQueueService, logger, scalingSettingsRepository, knownTypeRepository, environmentService, requestContextFactory), IRelayRequestService
    {
        /// <summary>
        /// Kept equal in the attribute, in LoggingCategory and in the literal that
        /// NullRelayRequestService uses.
        /// </summary>
        public const string LoggingCategoryKey = "RelayPollService";

        public override string Name => "Relay Poll";

        /// <summary>
        /// The only endpoint kind CreateNewWorker accepts.
        /// </summary>
        public override EndpointKind EndpointKind => EndpointKind.RelayRequested;

        public override string LoggingCategory => LoggingCategoryKey;

        protected override IWorker CreateNewWorker(HttpEndpoint? pollEndpointIfApplicableOrNull = null)
        {
            // A worker polls exactly one endpoint. A missing one, or one of another kind such as
            // RelayResponse, throws InvalidOperationException.
            if (pollEndpointIfApplicableOrNull == null || pollEndpointIfApplicableOrNull.EndpointKind != EndpointKind)
                throw new InvalidOperationException($"{LoggingCategoryKey} needs a poll endpoint of kind {nameof(EndpointKind.RelayRequested)}");

            return new RelayPollWorker(httpClientFactory, queue, pollEndpointIfApplicableOrNull, EnvironmentService, RequestContextFactory, KnownTypeRepository, CancellationToken, logger, this, eventAggregator);
        }

        /// <summary>
        /// The polling logic lives in HttpPollWorkerBase; this class fixes its type arguments to
        /// the relay items and messages.
        /// </summary>
        private sealed class RelayPollWorker(
            IHttpClientFactory httpClientFactory,
            IRelayQueueService queueService,
            HttpEndpoint pollEndpoint,
            IEnvironmentService environmentService,
            IRequestContextFactory requestContextFactory,
            IKnownTypeRepository knownTypeRepository,
            CancellationToken cancellationToken,
            ILogger logger,
            IWorkerManager workerManager,
            IEventAggregator eventAggregator)
            : HttpPollWorkerBase<RelayRequestQueueItem, RelayResponseQueueItem, RelayMessage, RelayMessageResponse>(
                httpClientFactory, queueService, pollEndpoint, environmentService, requestContextFactory, knownTypeRepository, logger, workerManager, eventAggregator, cancellationToken);
    }

    /// <summary>
    /// Sends relay answers to the partners' RelayResponse endpoints.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public class RelayResponseService(
        IScalingSettingsRepository scalingSettingsRepository,
        IEventAggregator eventAggregator,
        IHttpClientFactory httpClientFactory,
        IRelayQueueService queue,
        IKnownTypeRepository knownTypeRepository,
        IEnvironmentService environmentService,
        ILogger<RelayResponseService> logger)
        : HttpResponseServiceBase(queue, eventAggregator, scalingSettingsRepository, knownTypeRepository, environmentService, logger), IRelayResponseService
    {
        /// <summary>
        /// Kept equal in the attribute and in LoggingCategory.
        /// </summary>
        public const string LoggingCategoryKey = "RelayResponseService";

        public override string Name => "Relay Response";

        public override string LoggingCategory => LoggingCategoryKey;

        protected override IWorker CreateNewWorker()
            => new RelayResponseWorker(httpClientFactory, queue, EnvironmentService, KnownTypeRepository, CancellationToken, logger, this, EventAggregator);

        /// <summary>
        /// Has no endpoint of its own; the base is told to send to RelayResponse endpoints.
        /// </summary>
        private sealed class RelayResponseWorker(
            IHttpClientFactory httpClientFactory,
            IRelayQueueService queueService,
            IEnvironmentService environmentService,
            IKnownTypeRepository knownTypeRepository,
            CancellationToken cancellationToken,
            ILogger logger,
            IWorkerManager manager,
            IEventAggregator eventAggregator)
            : HttpResponseWorker<RelayRequestQueueItem, RelayResponseQueueItem, RelayMessage, RelayMessageResponse>(
                EndpointKind.RelayResponse, httpClientFactory, queueService, environmentService, knownTypeRepository, cancellationToken, logger, manager, eventAggregator);
    }

    /// <summary>
    /// Request service used when HTTP polling is off: it never polls.
    /// </summary>
    [LoggingCategory("RelayPollService")]
    public class NullRelayRequestService : IRelayRequestService
    {
        /// <summary>
        /// Reports the default scaling settings even though no worker is ever started.
        /// </summary>
        public Runtime.Model.ServiceScalingSettings ScalingSettings => Runtime.Model.ServiceScalingSettings.Default;

        public string Name => nameof(NullRelayRequestService);

        /// <summary>
        /// Repeats RelayHttpPollService.LoggingCategoryKey as a literal so both log under one
        /// category; change them together.
        /// </summary>
        public string LoggingCategory => "RelayPollService";

        /// <summary>
        /// Always reports Running, and StatusChanged is never raised, since the status never
        /// changes.
        /// </summary>
        public WorkerManagerStatus Status => WorkerManagerStatus.Running;

        public void Start()
        {
        }

        public void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped)
        {
        }

        public int CurrentlyRunningWorkers => 0;

        public event EventHandler? StatusChanged;

        public void AddWorkerError(Guid workerId, Guid correlationId, string error)
        {
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller changing it affects nothing here.
        /// </summary>
        public List<WorkerError> GetWorkerErrors() => new();

        /// <summary>
        /// Stays empty, because nothing here adds workers.
        /// </summary>
        public IList<IWorker> Workers { get; } = new List<IWorker>();

        public bool WorkerLoggingEnabled { get; set; }

        /// <summary>
        /// Partner and endpoint changes are ignored, as no worker is bound to any endpoint.
        /// </summary>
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
        /// Zero partners and zero running workers, which fits a service that never polls.
        /// </summary>
        public int NumberOfPartners => 0;
    }
}
