/*
 * Adds the typed operations: each request item wraps a TMessageRequest and each response item a
 * TMessageResponse, both MessageBase types. Plain requests and responses flow through enqueue and
 * dequeue pairs. A synchronous request is added with a SemaphoreSlim, and its response is dequeued
 * by a synchronization Guid. The wait-for-response overloads take either a whole queue item or a
 * bare message with a request context.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Queue.Services;

public interface IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> : IQueueService
	where TRequest : QueueItem<TMessageRequest>
	where TResponse : QueueItem<TMessageResponse>
	where TMessageRequest : MessageBase
	where TMessageResponse : MessageBase
{
	Task AddToRequestQueue(TRequest message, CancellationToken cancellationToken);

	Task AddSynchronousRequest(TRequest message, SemaphoreSlim semaphoreSlim, CancellationToken cancellationToken);

	Task<TRequest> DequeueRequest(CancellationToken cancellationToken);

	Task<TResponse> DequeueSynchronousResponse(Guid synchronizationId, CancellationToken cancellationToken);

	Task AddToResponseQueue(TResponse message, CancellationToken cancellationToken);

	Task<TResponse> DequeueResponse(CancellationToken cancellationToken);

	Task<TResponse> AddSynchronousRequestAndWaitForResponse(TRequest message, CancellationToken cancellationToken);

	Task<TMessageResponse> AddSynchronousRequestAndWaitForResponse(TMessageRequest request, IRequestContext requestContext, CancellationToken cancellationToken);
}
