/*
 * Monitoring decorator for the metadata queue. The base class is given the wrapped
 * IMetadataQueueService, the monitoring settings and a logger, and this class adds the same two
 * EnqueueAndWaitForResponse helpers as MetadataQueueService.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using System;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.ApiConnector.Shared.Extensions;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    public sealed class MetadataQueueServiceMonitoringDecorator : QueueServiceMonitoringDecoratorBase<MetadataRequestQueueItem, MetadataResponseQueueItem, MetadataRequestMessage, MetadataResponseMessage>, IMetadataQueueService
    {
        public MetadataQueueServiceMonitoringDecorator(IMetadataQueueService actualService, IQueueMonitoringSettingsRepository monitoringSettingsRepository, ILogger<MetadataQueueServiceMonitoringDecorator> logger) : base(actualService, monitoringSettingsRepository, logger)
        {
        }

        /// <summary>
        /// Does not call the wrapped service's EnqueueAndWaitForResponse. It builds the item here
        /// and goes through the decorator base's AddSynchronousRequestAndWaitForResponse, so any
        /// change to item construction must be mirrored in MetadataQueueService.
        /// </summary>
        public async Task<MetadataResponseMessage> EnqueueAndWaitForResponse(Guid connectorId, MetadataRequest request, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            // CorrelationId comes from requestContext, so requestContext must not be null.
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

            return result.Message;
        }

        public async Task<T> EnqueueAndWaitForResponse<T>(Guid connectorId, MetadataRequest request, IRequestContext requestContext,
            CancellationToken cancellationToken) where T : MetadataResponse
        {
            // Calls the non-generic overload on this decorator, then converts the payload with
            // JsonExtensions.From<T>.
            var result = await EnqueueAndWaitForResponse(connectorId, request, requestContext, cancellationToken);

            return JsonExtensions.From<T>(result.Response);
        }
    }
}
