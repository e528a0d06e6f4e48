/*
 * Specialises the generic queue service for metadata requests and responses, and adds
 * enqueue-and-wait calls that take a connector id, a MetadataRequest and a request context. The
 * plain overload returns the whole MetadataResponseMessage; the generic one returns a result typed
 * as the MetadataResponse subtype the caller names.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services;

public interface IMetadataQueueService : IQueueService<MetadataRequestQueueItem, MetadataResponseQueueItem, MetadataRequestMessage, MetadataResponseMessage>
{
	Task<MetadataResponseMessage> EnqueueAndWaitForResponse(System.Guid connectorId, MetadataRequest request, IRequestContext requestContext, CancellationToken cancellationToken);

	Task<T> EnqueueAndWaitForResponse<T>(System.Guid connectorId, MetadataRequest request, IRequestContext requestContext, CancellationToken cancellationToken) where T : MetadataResponse;
}
