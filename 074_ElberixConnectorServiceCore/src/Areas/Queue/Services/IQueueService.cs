/*
 * Non-generic view of a queue: name, request and response lengths, status, runtime settings and
 * events keyed by Guid, so queues of different item types can share one list. Two SemaphoreSlim
 * properties signal added requests and responses, and relay messages can be enqueued with a wait
 * for the reply.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Queue.Services;

public interface IQueueService
{
	string Name { get; }

	int GetRequestQueueLength();

	int GetResponseQueueLength();

	QueueStatus GetQueueStatus();

	SemaphoreSlim ResponseAddedEvent { get; }

	SemaphoreSlim RequestAddedEvent { get; }

	QueueRuntimeSettings RuntimeSettings { get; }

	bool PublishEventsOnQueueChange { get; set; }

	ConcurrentDictionary<Guid, QueueEvent> Events { get; }

	bool HandlesRequestsOfType(Type requestType);

	Task<RelayMessage> EnqueueRelayMessageAndWaitForResponse(RelayMessage msg, IRequestContext requestContext, CancellationToken cancellationToken);
}
