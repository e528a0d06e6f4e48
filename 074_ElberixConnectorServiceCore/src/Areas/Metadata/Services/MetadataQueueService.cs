/*
 * Metadata queue built on QueueServiceBase, adding two helpers that wrap a MetadataRequest in a
 * queue item and wait for the matching response. The non-generic helper builds the item and awaits
 * AddSynchronousRequestAndWaitForResponse. The generic helper calls it and converts the response
 * payload to a MetadataResponse subtype.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.EventAggregator;
using System;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.ApiConnector.Shared.Extensions;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    public class MetadataQueueService : QueueServiceBase<MetadataRequestQueueItem, MetadataResponseQueueItem, MetadataRequestMessage, MetadataResponseMessage>, IMetadataQueueService
    {
        public MetadataQueueService(ILogger<MetadataQueueService> logger, IEventAggregator eventAggregator, IQueueRuntimeSettingsRepository runtimeSettingsRepository, IKnownTypeRepository knownTypeRepository) : base(logger, eventAggregator, runtimeSettingsRepository, knownTypeRepository)
        {
        }

        public override string Name => "Metadata";

        /// <summary>
        /// CorrelationId is copied from requestContext, so a null requestContext throws
        /// NullReferenceException while the message is being built, before anything is queued.
        /// </summary>
        public async Task<MetadataResponseMessage> EnqueueAndWaitForResponse(Guid connectorId, MetadataRequest request, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            var result = await AddSynchronousRequestAndWaitForResponse(new MetadataRequestQueueItem
            {
                RequestContext = requestContext,
                Message = new MetadataRequestMessage
                {
                    ConnectorId = connectorId,
                    Request = request,
                    CorrelationId = requestContext.CorrelationId
                }
            }, cancellationToken);

            // Returns only the message and drops the queue item that wraps it.
            return result.Message;
        }

        /// <summary>
        /// The caller picks T to match the kind of request sent. The result is awaited through the
        /// non-generic overload above.
        /// </summary>
        public async Task<T> EnqueueAndWaitForResponse<T>(Guid connectorId, MetadataRequest request, IRequestContext requestContext,
            CancellationToken cancellationToken) where T : MetadataResponse
        {
            var result = await EnqueueAndWaitForResponse(connectorId, request, requestContext, cancellationToken);

            // result.Response is converted by JsonExtensions.From<T>, so this overload returns a
            // typed response instead of the raw message.
            return JsonExtensions.From<T>(result.Response);
        }
    }
}
