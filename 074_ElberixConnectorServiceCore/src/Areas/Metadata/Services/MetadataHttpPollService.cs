/*
 * Manages HTTP poll workers for metadata requests on top of HttpWorkerManagerServiceBase. The
 * service declares that it handles MetadataRequested endpoints, and CreateNewWorker builds one
 * MetadataPollWorker for each endpoint it is given. Each worker receives the shared metadata
 * queue, the HTTP client factory, the logger, this manager and the cancellation token that the
 * base holds at creation time.
 */
using System.Net.Http;
using System.Threading;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Exceptions;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.EventAggregator;
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.Metadata;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    [LoggingCategory(LoggingCategoryKey)]
    public class MetadataHttpPollService : HttpWorkerManagerServiceBase, IMetadataRequestService
    {
        /// <summary>
        /// Public so that NullMetadataRequestService can share the same logging category. It is
        /// also used as the prefix of this service's exception messages.
        /// </summary>
        public const string LoggingCategoryKey = "MetadataPollService";
        private readonly IMetadataQueueService _queue;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<MetadataHttpPollService> _logger;

        /// <summary>
        /// queue, httpClientFactory and logger are kept here because CreateNewWorker needs them.
        /// The other dependencies go to the base, whose EnvironmentService, RequestContextFactory,
        /// KnownTypeRepository and eventAggregator members CreateNewWorker reads.
        /// </summary>
        public MetadataHttpPollService(IEventAggregator eventAggregator, IPartnerManagementQueueService partnerQueueService, IScalingSettingsRepository scalingSettingsRepository, IMetadataQueueService queue, IKnownTypeRepository knownTypeRepository, IHttpClientFactory httpClientFactory, IEnvironmentService environmentService, IRequestContextFactory requestContextFactory, ILogger<MetadataHttpPollService> logger) : base(eventAggregator, partnerQueueService, logger, scalingSettingsRepository, knownTypeRepository, environmentService, requestContextFactory)
        {
            _queue = queue;
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        public override string Name => "Metadata Poll";

        /// <summary>
        /// CreateNewWorker refuses any endpoint whose kind differs from this value.
        /// </summary>
        public override EndpointKind EndpointKind => EndpointKind.MetadataRequested;
        public override string LoggingCategory => LoggingCategoryKey;

        /// <summary>
        /// The endpoint is optional in the base signature, but this service needs one. A null
        /// endpoint or one of the wrong kind throws GenericMetadataException, and no worker is
        /// created.
        /// </summary>
        protected override IWorker CreateNewWorker(HttpEndpoint? pollEndpointIfApplicableOrNull = null)
        {
            if (pollEndpointIfApplicableOrNull == null)
            {
                throw new GenericMetadataException($"{LoggingCategoryKey} needs a poll endpoint");
            }

            // Compares against this service's own EndpointKind, MetadataRequested. For example, an
            // endpoint of kind MetadataResponse is refused here.
            if (pollEndpointIfApplicableOrNull.EndpointKind != EndpointKind)
            {
                throw new GenericMetadataException($"{LoggingCategoryKey} needs a poll endpoint of kind {nameof(EndpointKind.MetadataRequested)}");
            }

            // this is passed as the worker's IWorkerManager. CancellationToken is read from the
            // base at the moment each worker is created.
            return new MetadataPollWorker(_httpClientFactory, _queue, pollEndpointIfApplicableOrNull, EnvironmentService, RequestContextFactory, KnownTypeRepository, CancellationToken, _logger, this, eventAggregator);
        }

        /// <summary>
        /// Private sealed worker that only closes HttpPollWorkerBase over the metadata request and
        /// response types. All polling behaviour is inherited.
        /// </summary>
        private sealed class MetadataPollWorker : HttpPollWorkerBase<MetadataRequestQueueItem,
            MetadataResponseQueueItem, MetadataRequestMessage,
            MetadataResponseMessage>
        {
            /// <summary>
            /// The base call takes cancellationToken last, not in the order this constructor
            /// declares it. Keep the argument mapping aligned when editing.
            /// </summary>
            public MetadataPollWorker(
                IHttpClientFactory httpClientFactory,
                IMetadataQueueService queueService,
                HttpEndpoint pollEndpoint,
                IEnvironmentService environmentService,
                IRequestContextFactory requestContextFactory,
                IKnownTypeRepository knownTypeRepository,
                CancellationToken cancellationToken,
                ILogger logger,
                IWorkerManager workerManager,
                IEventAggregator eventAggregator) : base(httpClientFactory, queueService, pollEndpoint, environmentService, requestContextFactory,
                knownTypeRepository, logger, workerManager, eventAggregator, cancellationToken)
            {
            }
        }
    }
}
