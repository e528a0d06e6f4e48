/*
 * Turns a queue of typed request messages into response messages for a worker loop. WaitForJob
 * waits on the queue service's RequestAddedEvent signal and then dequeues one request. DoJob
 * validates that request and runs the derived class's InternalDoJob under a token tied to both the
 * worker and the request. It always pushes a TResponse onto the response queue, and that response
 * carries a failure message when validation or processing fails. unhandledErrors keeps recent
 * failure times, so a burst of exceptions ends the worker instead of being absorbed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public abstract class QueueWorkerBase<TRequest, TResponse, TMessageRequest, TMessageResponse>
    : WorkerBase<TRequest> where TRequest : QueueItem<TMessageRequest>
    where TResponse : QueueItem<TMessageResponse>, new()
    where TMessageRequest : MessageBase
    where TMessageResponse : ResponseMessageBase, new()
{
    /// <summary>
    /// Times of caught exceptions, newest first, read only by the burst check in DoJob.
    /// </summary>
    private readonly List<DateTime> unhandledErrors = new();
    protected IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> QueueService;

    protected QueueWorkerBase(
        IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> queueService,
        IWorkerManager manager, IEnvironmentService environmentService, ILogger logger,
        IEventAggregator eventAggregator, CancellationToken cancellationToken) : base(manager, eventAggregator,
        environmentService, logger, cancellationToken)
    {
        QueueService = queueService;
    }

    protected override async Task<TRequest> WaitForJob(CancellationToken cancellationToken)
    {
        await QueueService.RequestAddedEvent.WaitAsync(cancellationToken);

        // If cancellation arrives after the signal was taken, the signal is handed back so another
        // waiter can still dequeue the queued request.
        if (cancellationToken.IsCancellationRequested)
        {
            QueueService.RequestAddedEvent.Release();
            throw new OperationCanceledException();
        }

        var request = await QueueService.DequeueRequest(cancellationToken);


        // A request cancelled while it was queued yields null, because TRequest is a class; the
        // worker loop treats null as no job and goes back to waiting.
        if (request.RequestContext.CancellationToken.IsCancellationRequested)
        {
            Logger.LogWarning(request.RequestContext, "Request was cancelled, nothing executed.");
            return default;
        }

        return request;
    }

    protected override async Task DoJob(TRequest request, CancellationToken cancellationToken)
    {
        try
        {
            var validationResult = await ValidateInput(request, cancellationToken);
            TMessageResponse response;
            if (validationResult.IsValid)
            {
                // Either stopping the worker or cancelling this one request cancels InternalDoJob.
                using var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(
                    CancellationTokenSource.Token,
                    request.RequestContext.CancellationToken
                );

                response = await InternalDoJob(request.Message, request.RequestContext, tokenSource.Token);
            }
            else
            {
                validationResult.ErrorMessages.ForEach(m => Logger.LogError(request.RequestContext, m));
                response = new TMessageResponse
                {
                    CorrelationId = request.CorrelationId,
                    ErrorMessage = string.Join("\r\n", validationResult.ErrorMessages),
                    HasFailed = true,
                    CreationTime = EnvironmentService.DateTimeService.UtcNow
                };
            }

            // Set after both branches so the response always carries the request's CorrelationId,
            // whatever InternalDoJob put there.
            response.CorrelationId = request.CorrelationId;
            var responseMessage = new TResponse
            {
                Message = response,
                SynchronizationId = request.SynchronizationId,
                RequestContext = request.RequestContext,
                QueueItemId = request.QueueItemId
            };

            await QueueService.AddToResponseQueue(responseMessage, cancellationToken);
        }
        catch (Exception e)
        {
            Logger.LogError(e, request.CorrelationId, request.RequestContext.Partner.Name, AggregateMessages(e));

            await QueueService.AddToResponseQueue(
                new TResponse
                {
                    Message = new TMessageResponse
                    {
                        CorrelationId = request.CorrelationId,
                        ErrorMessage = "Operation failed. " + AggregateMessages(e),
                        HasFailed = true,
                        CreationTime = EnvironmentService.DateTimeService.UtcNow
                    },
                    SynchronizationId = request.SynchronizationId,
                    RequestContext = request.RequestContext
                }, cancellationToken);

            // The list is newest first, so index 2 is the third most recent error. With errors at
            // 0 s, 10 s and 20 s, the check at 20 s sees 20 - 0 = 20 < 30 and rethrows; this
            // leaves the worker loop and marks the worker crashed. Errors spaced further apart
            // only produce error responses.
            unhandledErrors.Insert(0, EnvironmentService.DateTimeService.UtcNow);
            if (unhandledErrors.Count >= 3)
            {
                if ((EnvironmentService.DateTimeService.UtcNow - unhandledErrors[2]).TotalSeconds < 30)
                    throw;
            }

            // Once more than 10 times are held, the history starts again empty, which keeps the
            // list short.
            if (unhandledErrors.Count > 10)
                unhandledErrors.Clear();
        }
    }

    protected override async Task<MessageValidationResults> ValidateInput(
        TRequest request, CancellationToken cancellationToken)
    {
        // Adds the request's own Validate errors to the base null check, so DoJob logs both sets
        // and joins them into one error response.
        var validationResult = await base.ValidateInput(request, cancellationToken);
        validationResult.ErrorMessages.AddRange(request.Validate().ErrorMessages);
        return validationResult;
    }

    protected abstract Task<TMessageResponse> InternalDoJob(
        TMessageRequest request, IRequestContext requestContext, CancellationToken cancellationToken);
}
