/*
 * Manages HTTP response workers for the metadata queue on top of HttpResponseServiceBase, which
 * also receives the queue service. CreateNewWorker builds a MetadataResponseWorker that is bound
 * to the MetadataResponse endpoint kind. Unlike the poll service, creating a worker here takes no
 * endpoint argument.
 */
using System.Net.Http;
using System.Threading;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.EventAggregator;
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.Metadata;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    [LoggingCategory(LoggingCategoryKey)]
    public class MetadataResponseService : HttpResponseServiceBase, IMetadataResponseService
    {
        public const string LoggingCategoryKey = "MetadataResponseService";

        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Holds the same IMetadataQueueService instance that the constructor also passes to the
        /// base class.
        /// </summary>
        private readonly IMetadataQueueService _executionQueueService;
        private readonly ILogger<MetadataResponseService> _logger;

        public override string Name => "Metadata Response";

        /// <summary>
        /// The base receives the queue service first, and the parameters are in a different order
        /// from this constructor's own, so check the mapping when adding dependencies.
        /// </summary>
        public MetadataResponseService(IScalingSettingsRepository scalingSettingsRepository, IEventAggregator eventAggregator, IHttpClientFactory httpClientFactory, IMetadataQueueService metadataQueueService, IKnownTypeRepository knownTypeRepository, IEnvironmentService environmentService, ILogger<MetadataResponseService> logger) : base(metadataQueueService, eventAggregator, scalingSettingsRepository, knownTypeRepository, environmentService, logger)
        {
            _httpClientFactory = httpClientFactory;
            _executionQueueService = metadataQueueService;
            _logger = logger;
        }

        public override string LoggingCategory => LoggingCategoryKey;

        /// <summary>
        /// Each call creates a new worker. It uses the manager's current CancellationToken and
        /// passes this service as the worker's IWorkerManager.
        /// </summary>
        protected override IWorker CreateNewWorker()
        {
            return new MetadataResponseWorker(
                _httpClientFactory,
                _executionQueueService,
                EnvironmentService,
                KnownTypeRepository,
                CancellationToken,
                _logger, this, EventAggregator);
        }

        /// <summary>
        /// Private sealed worker that closes HttpResponseWorker over the metadata request and
        /// response types.
        /// </summary>
        private sealed class MetadataResponseWorker : HttpResponseWorker<MetadataRequestQueueItem,
            MetadataResponseQueueItem, MetadataRequestMessage, MetadataResponseMessage>
        {
            /// <summary>
            /// Fixes the endpoint kind to MetadataResponse in the base call. That is the only thing
            /// this nested class adds.
            /// </summary>
            public MetadataResponseWorker(
                IHttpClientFactory httpClientFactory,
                IMetadataQueueService queueService,
                IEnvironmentService environmentService,
                IKnownTypeRepository knownTypeRepository,
                CancellationToken cancellationToken,
                ILogger logger,
                IWorkerManager manager, IEventAggregator eventAggregator) : base(EndpointKind.MetadataResponse,
                httpClientFactory, queueService, environmentService, knownTypeRepository, cancellationToken,
                logger, manager, eventAggregator)
            {
            }
        }
    }
}
