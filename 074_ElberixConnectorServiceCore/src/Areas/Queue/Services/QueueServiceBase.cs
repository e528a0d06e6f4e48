/*
 * Keeps an in-memory request queue and response queue for one named queue, runs as a hosted
 * background service, and supports both fire-and-forget and wait-for-answer callers. Requests are
 * validated, stamped in Events and enqueued, and RequestAddedEvent is released once per item so
 * whatever calls DequeueRequest can wait for work. AddToResponseQueue sends each response one of
 * two ways: if its SynchronizationId belongs to a waiting caller, the response is parked in a
 * dictionary and that caller's semaphore is released; otherwise it joins the asynchronous response
 * queue and ResponseAddedEvent is released. Runtime settings are loaded lazily and replaced when a
 * change event for this queue name arrives, and the background loop prunes old Events entries.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Queue.Events;
using Elberix.Connector.Service.Core.Areas.Queue.Exceptions;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Queue.Services;

/// <summary>
/// TRequest and TResponse wrap the message types, and the new() constraint lets the message-level
/// synchronous overload build a TRequest around a bare request message.
/// </summary>
public abstract class QueueServiceBase<TRequest, TResponse, TMessageRequest, TMessageResponse> : BackgroundService,
    IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse>
    where TRequest : QueueItem<TMessageRequest>, new()
    where TResponse : QueueItem<TMessageResponse>, new()
    where TMessageRequest : MessageBase
    where TMessageResponse : MessageBase
{
    private readonly ILogger logger;
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Requests waiting to be taken by DequeueRequest, in first-in-first-out order.
    /// </summary>
    private readonly ConcurrentQueue<TRequest> internalRequestQueue;
    /// <summary>
    /// Holds only asynchronous responses; responses for waiting synchronous callers go to
    /// synchronousResponses instead.
    /// </summary>
    private readonly ConcurrentQueue<TResponse> internalResponseQueue;

    /// <summary>
    /// Maps a SynchronizationId to the semaphore its caller is waiting on; an entry is removed when
    /// the matching response arrives, so each semaphore is released at most once here.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, SemaphoreSlim> pendingSynchronousResponses;
    /// <summary>
    /// Synchronous responses parked between AddToResponseQueue and DequeueSynchronousResponse; they
    /// count toward the reported response queue length.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TResponse> synchronousResponses;

    /// <summary>
    /// Stays null until RuntimeSettings is first read or a settings change event arrives.
    /// </summary>
    protected QueueRuntimeSettings? QueueRuntimeSettings;
    private readonly IKnownTypeRepository knownTypeRepository;
    protected readonly IQueueRuntimeSettingsRepository RuntimeSettingsRepository;

    protected QueueServiceBase(ILogger logger, IEventAggregator eventAggregator, IQueueRuntimeSettingsRepository runtimeSettingsRepository, IKnownTypeRepository knownTypeRepository)
    {
        this.logger = logger;
        this.eventAggregator = eventAggregator;
        RuntimeSettingsRepository = runtimeSettingsRepository;
        this.knownTypeRepository = knownTypeRepository;
        internalRequestQueue = new ConcurrentQueue<TRequest>();
        internalResponseQueue = new ConcurrentQueue<TResponse>();
        synchronousResponses = new ConcurrentDictionary<Guid, TResponse>();
        pendingSynchronousResponses = new ConcurrentDictionary<Guid, SemaphoreSlim>();
        Events = new ConcurrentDictionary<Guid, QueueEvent>();
        // The filter reads Name each time an event is published, so the derived class's Name is
        // used and events for other queues are ignored.
        eventAggregator.GetEvent<QueueRuntimeSettingsChangedEvent>().Subscribe(QueueRuntimeSettingsChanged, ThreadOption.BackgroundThread, false, settings => settings.QueueName == Name);
    }

    /// <summary>
    /// Replaces the cached settings, so later RuntimeSettings reads return them without asking the
    /// repository.
    /// </summary>
    private void QueueRuntimeSettingsChanged(QueueRuntimeSettings runtimeSettings)
    {
        QueueRuntimeSettings = runtimeSettings;
    }

    /// <summary>
    /// Starts at zero and is released once per enqueued request, so a consumer can wait once for
    /// each item added.
    /// </summary>
    public SemaphoreSlim RequestAddedEvent { get; } = new(0);
    public virtual bool PublishEventsOnQueueChange { get; set; } = true;
    /// <summary>
    /// Released only for asynchronous responses; a synchronous response wakes its own caller's
    /// semaphore instead.
    /// </summary>
    public SemaphoreSlim ResponseAddedEvent { get; } = new(0);
    public virtual QueueRuntimeSettings RuntimeSettings
    {
        get
        {
            // The first read blocks on the repository lookup; later reads return the cached
            // instance.
            if (QueueRuntimeSettings == null)
            {
                QueueRuntimeSettings = RuntimeSettingsRepository.GetRuntimeSettingsByQueueNameAsync(Name, CancellationToken.None).Result;
                if (QueueRuntimeSettings == null)
                {
                    // No stored settings for this queue, so defaults are created (50 items, 100 ms
                    // retry delay) and handed to the repository.
                    QueueRuntimeSettings = new QueueRuntimeSettings
                    {
                        QueueName = Name,
                        MaxQueueLength = 50,
                        RetryDelay = TimeSpan.FromMilliseconds(100),
                    };
                    RuntimeSettingsRepository.AddRuntimeSettingsAsync(QueueRuntimeSettings, CancellationToken.None);
                }
            }
            return QueueRuntimeSettings;
        }
    }

    public abstract string Name { get; }
    public ConcurrentDictionary<Guid, QueueEvent> Events { get; }

    public bool HandlesRequestsOfType(Type requestType)
    {
        // An exact type match, so a type derived from TMessageRequest returns false.
        return requestType == typeof(TMessageRequest);
    }

    /// <summary>
    /// Unwraps the relay message with the known types, runs the wait-for-answer path and wraps the
    /// typed response in a new relay message for the return trip.
    /// </summary>
    public virtual async Task<RelayMessage> EnqueueRelayMessageAndWaitForResponse(RelayMessage msg, IRequestContext requestContext, CancellationToken cancellationToken)
    {
        var message = msg.GetMessage<TMessageRequest>(knownTypeRepository.KnownTypes);
        var response = await AddSynchronousRequestAndWaitForResponse(message, requestContext, cancellationToken);
        var relayMessage = new RelayMessage();
        relayMessage.AddMessage(response, knownTypeRepository.KnownTypes);
        return relayMessage;
    }

    public int GetRequestQueueLength()
    {
        return internalRequestQueue.Count;
    }

    public int GetResponseQueueLength()
    {
        // Pending synchronous requests that have no response yet are not counted, only responses
        // already parked.
        return internalResponseQueue.Count + synchronousResponses.Count;
    }

    /// <summary>
    /// Reports whether the request queue is below MaxQueueLength; for example 10 waiting of 50
    /// gives AcceptsMessages true and 20% utilization, while 50 of 50 gives false.
    /// AddToRequestQueue does not consult this limit itself.
    /// </summary>
    public QueueStatus GetQueueStatus()
    {
        var requestQueueLength = internalRequestQueue.Count;
        var status = new QueueStatus
        {
            AcceptsMessages = requestQueueLength < RuntimeSettings.MaxQueueLength,
            PreferredDelay = RuntimeSettings.RetryDelay,
        };
        if (!status.AcceptsMessages)
        {
            status.StatusMessage = "Too busy, does not accept new messages";
        }
        else
        {
            status.StatusMessage = $"Accepting messages, currently at {requestQueueLength / (float)RuntimeSettings.MaxQueueLength * 100}% utilization";
        }

        return status;
    }

    /// <summary>
    /// Validation failure throws QueueManagementException and nothing is enqueued or stamped.
    /// </summary>
    public Task AddToRequestQueue(TRequest message, CancellationToken cancellationToken)
    {
        var validationResult = message.Validate();
        if (!validationResult.IsValid)
        {
            logger.LogError(message.CorrelationId, message.RequestContext.Partner, "Invalid request, not added to queue");
            throw new QueueManagementException(string.Join("\r\n", validationResult.ErrorMessages));
        }
        // A duplicate QueueItemId keeps the earlier event and only logs a warning; the request is
        // still enqueued.
        if (!Events.TryAdd(message.QueueItemId, new QueueEvent { EnteredRequestQueue = DateTime.UtcNow, CorrelationId = message.CorrelationId }))
        {
            logger.LogWarning("Could not add event, already exists");
        }

        internalRequestQueue.Enqueue(message);
        if (PublishEventsOnQueueChange)
        {
            eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
            {
                QueueName = Name,
                ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                RequestQueueLength = internalRequestQueue.Count,
                CorrelationId = message.CorrelationId
            }, message.RequestContext, Name);
        }
        logger.LogInformation(message.Message.CorrelationId, message.RequestContext.Partner, "Request added to queue");
        // Released after the enqueue so a woken consumer finds the item already in the queue.
        RequestAddedEvent.Release();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Like AddToRequestQueue, but first registers the caller's semaphore so the response can be
    /// routed back; validation failure here throws GenericQueueException instead.
    /// </summary>
    public Task AddSynchronousRequest(TRequest message, SemaphoreSlim semaphoreSlim, CancellationToken cancellationToken)
    {
        var validationResult = message.Validate();
        if (!validationResult.IsValid)
        {
            logger.LogError(message.CorrelationId, message.RequestContext.Partner, "Invalid request, not added to queue");
            throw new GenericQueueException(string.Join("\r\n", validationResult.ErrorMessages));
        }
        // Registered before enqueueing so that a response produced quickly still finds the waiter;
        // if the SynchronizationId is already registered, the first semaphore is kept.
        pendingSynchronousResponses.TryAdd(message.SynchronizationId, semaphoreSlim);
        // The caller's token is copied in only when the request context has none;
        // AddToResponseQueue checks this token to decide whether anyone is still waiting.
        if (message.RequestContext.CancellationToken == CancellationToken.None)
        {
            message.RequestContext.CancellationToken = cancellationToken;
        }
        if (!Events.TryAdd(message.QueueItemId, new QueueEvent { EnteredRequestQueue = DateTime.UtcNow, CorrelationId = message.CorrelationId }))
        {
            logger.LogWarning("Could not add event, already exists");
        }

        internalRequestQueue.Enqueue(message);
        
        if (PublishEventsOnQueueChange)
        {
            eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
            {
                QueueName = Name,
                ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                RequestQueueLength = internalRequestQueue.Count,
                CorrelationId = message.CorrelationId
            }, message.RequestContext, Name);
        }
        logger.LogInformation(message.CorrelationId, message.RequestContext.Partner, "Request added to queue");
        RequestAddedEvent.Release();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Does not wait: it returns null when the queue is empty, so callers pair it with
    /// RequestAddedEvent.
    /// </summary>
    public Task<TRequest?> DequeueRequest(CancellationToken cancellationToken)
    {
        if (internalRequestQueue.TryDequeue(out var result))
        {
            if (Events.TryGetValue(result.QueueItemId, out var ev))
            {
                // Marks the time the request left the queue on its tracking event.
                ev.LeftRequestQueue = DateTime.UtcNow;
            }
            else
            {
                logger.LogInformation("Could not find corresponding event");
            }

            if (PublishEventsOnQueueChange)
            {
                eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
                {
                    QueueName = Name,
                    ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                    RequestQueueLength = internalRequestQueue.Count,
                    CorrelationId = result.CorrelationId
                }, result.RequestContext, Name);
            }
            return Task.FromResult<TRequest?>(result);
        }
        return Task.FromResult<TRequest?>(default);
    }

    /// <summary>
    /// TryRemove hands each parked response out once; a second call with the same id returns null.
    /// </summary>
    public Task<TResponse?> DequeueSynchronousResponse(Guid synchronizationId, CancellationToken cancellationToken)
    {
        if (synchronousResponses.TryRemove(synchronizationId, out var result))
        {
            if (Events.TryGetValue(result.QueueItemId, out var ev))
            {
                ev.LeftResponseQueue = DateTime.UtcNow;
            }
            else
            {
                logger.LogInformation("Could not find corresponding event");
            }

            if (PublishEventsOnQueueChange)
            {
                eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
                {
                    QueueName = Name,
                    ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                    RequestQueueLength = internalRequestQueue.Count,
                    CorrelationId = result.CorrelationId
                }, result.RequestContext, Name);
            }
            return Task.FromResult<TResponse?>(result);
        }
        return Task.FromResult<TResponse?>(default);
    }

    /// <summary>
    /// Validation failure throws GenericQueueException before any routing or stamping.
    /// </summary>
    public Task AddToResponseQueue(TResponse message, CancellationToken cancellationToken)
    {
        var validationResult = message.Validate();
        if (!validationResult.IsValid)
        {
            logger.LogError(message.CorrelationId, message.RequestContext.Partner, "Invalid request, not added to response queue");
            throw new GenericQueueException(string.Join("\r\n", validationResult.ErrorMessages));
        }
        // A registered SynchronizationId means a caller is blocked on a semaphore, so the response
        // takes the synchronous route and never enters internalResponseQueue.
        if (pendingSynchronousResponses.ContainsKey(message.SynchronizationId))
        {
            // Only one of two concurrent responses with the same id can remove the entry; the
            // other falls to the logging branch below.
            if (pendingSynchronousResponses.TryRemove(message.SynchronizationId, out var semaphore))
            {
                // Parked before the semaphore is released so the woken caller finds the response
                // when it calls DequeueSynchronousResponse.
                synchronousResponses.TryAdd(message.SynchronizationId, message);
                if (PublishEventsOnQueueChange)
                {
                    eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
                    {
                        QueueName = Name,
                        ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                        RequestQueueLength = internalRequestQueue.Count,
                        CorrelationId = message.CorrelationId
                    }, message.RequestContext, Name);
                }

                // If either the request's token or this call's token is cancelled, the parked
                // response is removed again and dropped instead of waking the caller.
                if (message.RequestContext.CancellationToken.IsCancellationRequested || cancellationToken.IsCancellationRequested)
                {
                    logger.LogWarning(message.CorrelationId, message.RequestContext.Partner, "Partner not waiting for synchronous response, removing from response queue. Response lost.");
                    synchronousResponses.TryRemove(message.SynchronizationId, out _);
                }
                else
                {
                    try
                    {
                        // The waiter disposes its semaphore in a finally block after its wait
                        // ends, including a cancelled wait, so releasing it can throw
                        // ObjectDisposedException, handled below by dropping the response.
                        semaphore.Release();
                        logger.LogInformation(message.CorrelationId, message.RequestContext.Partner, "Synchronous response added to queue");
                    }
                    catch (ObjectDisposedException)
                    {
                        logger.LogWarning(message.CorrelationId, message.RequestContext.Partner, "Partner not waiting for synchronous response, removing from response queue. Response lost.");
                        synchronousResponses.TryRemove(message.SynchronizationId, out _);
                    }
                }
            }
            else
            {
                logger.LogInformation(message.CorrelationId, message.RequestContext.Partner, $"Multiple attempts to handle response with id {message.CorrelationId}");
            }

            // The entry time is stamped on the synchronous route whether or not this call won the
            // semaphore.
            if (Events.TryGetValue(message.QueueItemId, out var ev))
            {
                ev.EnteredResponseQueue = DateTime.UtcNow;
            }
            // Returns without releasing ResponseAddedEvent, since the synchronous caller is woken
            // by its own semaphore.
            return Task.CompletedTask;
        }
        // No waiting caller for this SynchronizationId, including Guid.Empty when none was
        // registered, so the response goes to the asynchronous queue.
        internalResponseQueue.Enqueue(message);
        if (Events.TryGetValue(message.QueueItemId, out var ev2))
        {
            ev2.EnteredResponseQueue = DateTime.UtcNow;
        }
        if (PublishEventsOnQueueChange)
        {
            eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
            {
                QueueName = Name,
                ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                RequestQueueLength = internalRequestQueue.Count,
                CorrelationId = message.CorrelationId
            }, message.RequestContext, Name);
        }
        logger.LogInformation(message.CorrelationId, message.RequestContext.Partner, "Response added to queue");
        ResponseAddedEvent.Release();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Like DequeueRequest, returns null instead of waiting when the queue is empty; consumers pair
    /// it with ResponseAddedEvent.
    /// </summary>
    public Task<TResponse?> DequeueResponse(CancellationToken cancellationToken)
    {
        if (internalResponseQueue.TryDequeue(out var result))
        {
            if (Events.TryGetValue(result.QueueItemId, out var ev))
            {
                ev.LeftResponseQueue = DateTime.UtcNow;
            }
            if (PublishEventsOnQueueChange)
            {
                eventAggregator.GetEvent<QueueLengthChangedEvent>().Publish(new QueueLengthChanged
                {
                    QueueName = Name,
                    ResponseQueueLength = internalResponseQueue.Count + synchronousResponses.Count,
                    RequestQueueLength = internalRequestQueue.Count,
                    CorrelationId = result.CorrelationId
                }, result.RequestContext, Name);
            }

            return Task.FromResult<TResponse?>(result);
        }
        return Task.FromResult<TResponse?>(default);
    }

    /// <summary>
    /// Works in this order: register and enqueue, wait for the semaphore, then take the parked
    /// response. If the token cancels the wait, WaitAsync throws, the finally disposes the
    /// semaphore, and a later response for this id is dropped by the ObjectDisposedException branch
    /// in AddToResponseQueue.
    /// </summary>
    public async Task<TResponse?> AddSynchronousRequestAndWaitForResponse(TRequest message, CancellationToken cancellationToken)
    {
        var semaphore = new SemaphoreSlim(0);
        try
        {
            // A SynchronizationId is required to match the response to this caller, so an empty
            // one is replaced with a new one.
            if (message.SynchronizationId == Guid.Empty)
            {
                message.SynchronizationId = Guid.NewGuid();
            }
            await AddSynchronousRequest(message, semaphore, cancellationToken);
            await semaphore.WaitAsync(cancellationToken);
            return await DequeueSynchronousResponse(message.SynchronizationId, cancellationToken);
        }
        finally
        {
            semaphore.Dispose();
        }
    }

    /// <summary>
    /// Builds a TRequest around the bare message with a fresh SynchronizationId, then runs the same
    /// register, wait and take sequence and returns the inner response message.
    /// </summary>
    public async Task<TMessageResponse?> AddSynchronousRequestAndWaitForResponse(TMessageRequest request, IRequestContext requestContext, CancellationToken cancellationToken)
    {
        var message = new TRequest
        {
            RequestContext = requestContext,
            SynchronizationId = Guid.NewGuid(),
            Message = request
        };
        // Assigns a correlation id when the caller left it empty, so logs and length events can be
        // tied to this request.
        if (message.Message.CorrelationId == Guid.Empty)
        {
            message.Message.CorrelationId = Guid.NewGuid();
        }
        if (message.SynchronizationId == Guid.Empty)
        {
            message.SynchronizationId = Guid.NewGuid();
        }
        var semaphore = new SemaphoreSlim(0);
        try
        {
            await AddSynchronousRequest(message, semaphore, cancellationToken);
            await semaphore.WaitAsync(cancellationToken);
            var response = await DequeueSynchronousResponse(message.SynchronizationId, cancellationToken);
            return response!.Message;
        }
        finally
        {
            semaphore.Dispose();
        }
    }

    /// <summary>
    /// Every ten minutes prunes Events in two passes: processed entries older than ten minutes,
    /// then any entry older than ten days. For example, a processed event that entered 15 minutes
    /// ago goes in the first pass, while an unprocessed one of the same age stays until day ten.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // Cancelling stoppingToken makes this delay throw, which ends the loop when the host
            // stops.
            await Task.Delay(TimeSpan.FromMinutes(10), stoppingToken);
            try
            {
                // Keys are copied into an array first so the dictionary is not changed while the
                // query is still reading it.
                var eventsToRemove = Events.Where(ev => ev.Value.Processed && (DateTime.UtcNow - ev.Value.EnteredRequestQueue).TotalMinutes > 10)
                    .Select(x => x.Key).ToArray();
                foreach (var eventToRemove in eventsToRemove)
                {
                    Events.TryRemove(eventToRemove, out _);
                }
            }
            catch
            {
                // ignored
            }

            try
            {
                // Removes entries by age alone, regardless of Processed.
                var eventsToRemove = Events.Where(ev =>
                        (DateTime.UtcNow - ev.Value.EnteredRequestQueue).TotalDays > 10)
                    .Select(x => x.Key).ToArray();
                foreach (var eventToRemove in eventsToRemove)
                {
                    Events.TryRemove(eventToRemove, out _);
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
