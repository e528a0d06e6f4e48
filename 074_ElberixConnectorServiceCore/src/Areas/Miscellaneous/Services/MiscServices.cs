/*
 * Wires the misc operation area into the shared queue and worker machinery. The interfaces give
 * each role its own type, the queue items carry misc request and response messages, and the
 * monitoring decorator wraps a misc queue service. The poll service builds one worker per partner
 * poll endpoint, and that worker fetches requests into the misc queue. The response service's
 * workers send the answers back to the partners' MiscellaneousResponse endpoints. Both managers
 * pass their cancellation token and themselves to each worker.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Misc;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Services
{
    /// <summary>
    /// Binds the generic queue service to the misc request and response item and message types, so
    /// each misc component can ask for this one interface.
    /// </summary>
    public interface IMiscQueueService : IQueueService<MiscRequestQueueItem, MiscResponseQueueItem, MiscOperationRequestMessage, MiscOperationResponseMessage>
    {
    }

    public interface IMiscExecutionService : IWorkerManager
    {
    }

    public interface IMiscRequestService : IRequestConsumerWorkerManager
    {
    }

    public interface IMiscResponseService : IWorkerManager
    {
    }

    /// <summary>
    /// Shows the operation and correlation id in the debugger instead of the type name.
    /// </summary>
    [DebuggerDisplay("Misc request, Operation: {Message.Operation}, CorrelationId: {Message.CorrelationId}")]
    public class MiscRequestQueueItem : QueueItem<MiscOperationRequestMessage>
    {
    }

    public class MiscResponseQueueItem : QueueItem<MiscOperationResponseMessage>
    {
    }

    /// <summary>
    /// Wraps actualService through the base decorator; implementing IMiscQueueService lets it be
    /// registered in that service's place.
    /// </summary>
    public class MiscQueueServiceMonitoringDecorator : QueueServiceMonitoringDecoratorBase<MiscRequestQueueItem, MiscResponseQueueItem, MiscOperationRequestMessage, MiscOperationResponseMessage>, IMiscQueueService
    {
        public MiscQueueServiceMonitoringDecorator(IMiscQueueService actualService, IQueueMonitoringSettingsRepository monitoringSettingsRepository, ILogger<MiscQueueServiceMonitoringDecorator> logger)
            : base(actualService, monitoringSettingsRepository, logger)
        {
        }
    }

    /// <summary>
    /// Polls the partners' MiscellaneousRequested endpoints and queues what they hand out.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public class MiscHttpPollService(
        IEventAggregator eventAggregator,
        IPartnerManagementQueueService partnerQueueService,
        IScalingSettingsRepository scalingSettingsRepository,
        IMiscQueueService queue,
        IKnownTypeRepository knownTypeRepository,
        IHttpClientFactory httpClientFactory,
        IEnvironmentService environmentService,
        IRequestContextFactory requestContextFactory,
        ILogger<MiscHttpPollService> logger)
        : HttpWorkerManagerServiceBase(eventAggregator, partnerQueueService, logger, scalingSettingsRepository, knownTypeRepository, environmentService, requestContextFactory), IMiscRequestService
    {
        /// <summary>
        /// Shared by the attribute and the LoggingCategory property, so both name the same
        /// category.
        /// </summary>
        public const string LoggingCategoryKey = "MiscPollService";

        public override string Name => "Misc Poll";

        /// <summary>
        /// The only endpoint kind CreateNewWorker accepts.
        /// </summary>
        public override EndpointKind EndpointKind => EndpointKind.MiscellaneousRequested;

        public override string LoggingCategory => LoggingCategoryKey;

        protected override IWorker CreateNewWorker(HttpEndpoint? pollEndpointIfApplicableOrNull = null)
        {
            // A worker is bound to exactly one endpoint. A missing endpoint, or one of another
            // kind such as MiscellaneousResponse, fails at once with InvalidOperationException.
            if (pollEndpointIfApplicableOrNull == null || pollEndpointIfApplicableOrNull.EndpointKind != EndpointKind)
                throw new InvalidOperationException($"{LoggingCategoryKey} needs a poll endpoint of kind {nameof(EndpointKind.MiscellaneousRequested)}");

            // The worker gets the manager's CancellationToken, the manager itself and the
            // manager's typed logger.
            return new MiscPollWorker(httpClientFactory, queue, pollEndpointIfApplicableOrNull, EnvironmentService, RequestContextFactory, KnownTypeRepository, CancellationToken, logger, this, eventAggregator);
        }

        /// <summary>
        /// All polling logic lives in HttpPollWorkerBase. This class only fixes its type arguments
        /// to the misc items and messages, and it reorders the constructor arguments so the token
        /// goes last.
        /// </summary>
        private sealed class MiscPollWorker(
            IHttpClientFactory httpClientFactory,
            IMiscQueueService queueService,
            HttpEndpoint pollEndpoint,
            IEnvironmentService environmentService,
            IRequestContextFactory requestContextFactory,
            IKnownTypeRepository knownTypeRepository,
            CancellationToken cancellationToken,
            ILogger logger,
            IWorkerManager workerManager,
            IEventAggregator eventAggregator)
            : HttpPollWorkerBase<MiscRequestQueueItem, MiscResponseQueueItem, MiscOperationRequestMessage, MiscOperationResponseMessage>(
                httpClientFactory, queueService, pollEndpoint, environmentService, requestContextFactory, knownTypeRepository, logger, workerManager, eventAggregator, cancellationToken);
    }

    /// <summary>
    /// Sends the answers of misc requests to the partners' MiscellaneousResponse endpoints.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public class MiscResponseService(
        IScalingSettingsRepository scalingSettingsRepository,
        IEventAggregator eventAggregator,
        IHttpClientFactory httpClientFactory,
        IMiscQueueService queue,
        IKnownTypeRepository knownTypeRepository,
        IEnvironmentService environmentService,
        ILogger<MiscResponseService> logger)
        : HttpResponseServiceBase(queue, eventAggregator, scalingSettingsRepository, knownTypeRepository, environmentService, logger), IMiscResponseService
    {
        /// <summary>
        /// Kept equal in the attribute and in LoggingCategory.
        /// </summary>
        public const string LoggingCategoryKey = "MiscResponseService";

        public override string Name => "Misc Response";

        public override string LoggingCategory => LoggingCategoryKey;

        /// <summary>
        /// Builds each worker from the manager's environment, type repository, token and event
        /// aggregator; the queue is the misc queue.
        /// </summary>
        protected override IWorker CreateNewWorker()
            => new MiscResponseWorker(httpClientFactory, queue, EnvironmentService, KnownTypeRepository, CancellationToken, logger, this, EventAggregator);

        /// <summary>
        /// Unlike the poll worker, it has no endpoint of its own; the base is given the
        /// MiscellaneousResponse kind to send to.
        /// </summary>
        private sealed class MiscResponseWorker(
            IHttpClientFactory httpClientFactory,
            IMiscQueueService queueService,
            IEnvironmentService environmentService,
            IKnownTypeRepository knownTypeRepository,
            CancellationToken cancellationToken,
            ILogger logger,
            IWorkerManager manager,
            IEventAggregator eventAggregator)
            : HttpResponseWorker<MiscRequestQueueItem, MiscResponseQueueItem, MiscOperationRequestMessage, MiscOperationResponseMessage>(
                EndpointKind.MiscellaneousResponse, httpClientFactory, queueService, environmentService, knownTypeRepository, cancellationToken, logger, manager, eventAggregator);
    }
}
