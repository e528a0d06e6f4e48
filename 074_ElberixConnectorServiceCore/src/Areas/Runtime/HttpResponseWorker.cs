/*
 * Sends execution responses taken from the queue back to each response's partner. WaitForJob
 * awaits the queue's ResponseAddedEvent and then dequeues one response. If the token was cancelled
 * while waiting, it releases the event again and throws so the loop can stop. DoJob stamps the
 * message's creation time and looks up the partner endpoint of this worker's EndpointKind. It then
 * posts the message and, on a non-2xx reply, logs by status code. Only a 575 reply can raise a
 * CriticalWorkerFailureException. No path re-queues or retries a failed response.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

/// <summary>
/// Threaded runtime singleton for posting execution responses.
/// </summary>
/// <typeparam name="TRequest"></typeparam>
/// <typeparam name="TResponse"></typeparam>
/// <typeparam name="TMessageRequest"></typeparam>
/// <typeparam name="TMessageResponse"></typeparam>
public abstract class HttpResponseWorker<TRequest, TResponse, TMessageRequest, TMessageResponse> : WorkerBase<TResponse>
    where TResponse : QueueItem<TMessageResponse>
    where TMessageRequest : MessageBase
    where TMessageResponse : MessageBase
    where TRequest : QueueItem<TMessageRequest>
{
    /// <summary>
    /// Selects which of the partner's HTTP endpoints receives responses. The lookup happens per
    /// item because each item may belong to a different partner.
    /// </summary>
    private readonly EndpointKind _endpointKind;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> _queueService;
    private readonly IKnownTypeRepository _knownTypeRepository;

    /// <summary>
    ///     Default constructor. Sets up all necessary objects, including cancellation token.
    /// </summary>
    /// <param name="endpointKind"></param>
    /// <param name="httpClientFactory"></param>
    /// <param name="queueService"></param>
    /// <param name="environmentService"></param>
    /// <param name="knownTypeRepository"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="logger"></param>
    /// <param name="manager"></param>
    /// <param name="eventAggregator"></param>
    protected HttpResponseWorker(EndpointKind endpointKind, IHttpClientFactory httpClientFactory,
        IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> queueService
        , IEnvironmentService environmentService, IKnownTypeRepository knownTypeRepository
        , CancellationToken cancellationToken, ILogger logger, IWorkerManager manager,
        IEventAggregator eventAggregator) : base(manager, eventAggregator, environmentService
        , logger, cancellationToken)
    {
        _endpointKind = endpointKind;
        _httpClientFactory = httpClientFactory;
        _queueService = queueService;
        _knownTypeRepository = knownTypeRepository;
    }

    /// <summary>
    ///     Waits for a job.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    protected override async Task<TResponse?> WaitForJob(CancellationToken cancellationToken)
    {
        // Suspends until a response is signalled as added. One wake-up corresponds to one dequeue
        // below.
        await _queueService.ResponseAddedEvent.WaitAsync(cancellationToken);

        if (cancellationToken.IsCancellationRequested)
        {
            // If cancellation was requested, the REST API called it to wake up the worker. No job was added
            // so just exit.
            _queueService.ResponseAddedEvent.Release();
            throw new OperationCanceledException();
        }

        // Called only after a signal was received.
        return await _queueService.DequeueResponse(cancellationToken);
    }

    /// <summary>
    ///     Sends the execution response back to the partner.
    /// </summary>
    /// <param name="executionResponseMessageItem"></param>
    /// <param name="cancellationToken"></param>
    protected override async Task DoJob(TResponse executionResponseMessageItem, CancellationToken cancellationToken)
    {
        Logger.LogInformation(executionResponseMessageItem.Message.CorrelationId
            , executionResponseMessageItem.RequestContext.Partner, "Sending execution response");

        // The creation time is set at send time, not at the time the response was queued.
        executionResponseMessageItem.Message.CreationTime = EnvironmentService.DateTimeService.UtcNow;

        // Determine the endpoint type.
        var partner = executionResponseMessageItem.RequestContext.Partner;
        // The endpoint comes from the partner attached to this item, not from a fixed endpoint.
        // When that partner has no endpoint of the configured kind, the response is logged and not
        // sent.
        var endpoint = partner.HttpPoll.Endpoints.WithKind(_endpointKind);
        if (endpoint == null)
        {
            Logger.LogCritical(executionResponseMessageItem.Message.CorrelationId,
                executionResponseMessageItem.RequestContext.Partner, "No response endpoint defined for " + partner.Name);
            return;
        }

        //Get a singlet client addressed at the endpoint
        var client = _httpClientFactory.CreateClient();
        client.Timeout = endpoint.PollTimeout;

        HttpResponseMessage postResponse;

        postResponse = await client.PostConnectorServiceMessage<TMessageResponse>(endpoint,
            executionResponseMessageItem.Message, _knownTypeRepository.KnownTypes, cancellationToken);

        Logger.LogInformation(executionResponseMessageItem.Message.CorrelationId
            , executionResponseMessageItem.RequestContext.Partner, "Result of execution POST");

        // A successful post needs nothing beyond the log above. Every failure branch below only
        // logs, except a 575, which may throw.
        if (!postResponse.IsSuccessStatusCode)
        {
            Logger.LogError(executionResponseMessageItem.Message.CorrelationId, partner.Name
                , "Failed to post response to the partner");

            switch (postResponse.StatusCode)
            {
                // A 575 body is parsed as an ErrorResponseMessage, and its code decides whether
                // the worker fails critically.
                case (HttpStatusCode)575:
                    //Official Elberix error from C#
                    await HandleOfficialCsErrorCode(postResponse, executionResponseMessageItem, partner);
                    break;
                case HttpStatusCode.RequestTimeout:
                    // An empty body falls back to a fixed 408 text, so the log entry is never
                    // blank.
                    var content = await ContentAsStringOrEmpty(postResponse);
                    Logger.LogCritical(executionResponseMessageItem.CorrelationId
                        , partner.Name
                        , string.IsNullOrEmpty(content)
                            ? "Got response code 408 (Request Timeout) from Partner"
                            : content);
                    break;
                // Handled the same way as the default case. The body text, or a fallback, is
                // logged together with a timeout or unknown-error summary.
                case HttpStatusCode.InternalServerError:
                    //Program like Azure may return a 500 error
                    await HandleUnknownErrorCode(postResponse, executionResponseMessageItem);
                    break;
                case HttpStatusCode.Unauthorized:
                    Logger.LogCritical(executionResponseMessageItem.CorrelationId
                        , partner.Name, "Unauthorized. Check the credentials used for communicating with the Partner");
                    break;
                default:
                    //Unexpected error
                    await HandleUnknownErrorCode(postResponse, executionResponseMessageItem);
                    break;
            }
        }
    }

    /// <summary>
    /// Never throws. It returns the body text, or an empty string when reading fails or the body is
    /// only whitespace; for example, "  \n" becomes "".
    /// </summary>
    private async Task<string> ContentAsStringOrEmpty(HttpResponseMessage httpResponseMessage)
    {
        var contentAsString = string.Empty;
        try
        {
            contentAsString = await httpResponseMessage.Content.ReadAsStringAsync();
            
        }
        catch
        {
            //no operation, weren't able to read message or no message available
        }

        return !string.IsNullOrWhiteSpace(contentAsString) ? contentAsString : string.Empty;
    }

    /// <summary>
    /// When the 575 body cannot be deserialized, it synthesizes a Default error from the raw body.
    /// That means parsing failures are only logged and never throw.
    /// </summary>
    private async Task HandleOfficialCsErrorCode(HttpResponseMessage postResponse, TResponse executionResponseMessageItem, IPartner partner)
    {
        ErrorResponseMessage errorMessage;
        try
        {
            // This call passes no known-type list, unlike the deserialization in the poll worker.
            errorMessage = ConnectorServiceMessage.DeserializePayloadFromStream<ErrorResponseMessage>(
                await postResponse.Content.ReadAsStreamAsync(), (string)partner.PrivateKey);
        }
        catch
        {
            var messageContent = await ContentAsStringOrEmpty(postResponse);
            if (string.IsNullOrEmpty(messageContent))
            {
                messageContent = "Failed to read error message";
            }

            errorMessage = new ErrorResponseMessage
            {
                CorrelationId = executionResponseMessageItem.CorrelationId,
                Code = ErrorCode.Default, Message = messageContent
            };
        }

        Logger.LogCritical(executionResponseMessageItem.Message.CorrelationId, partner.Name, errorMessage.Message);

        switch (errorMessage.Code)
        {
            // Success inside an error reply is treated like an unknown code and jumps to the
            // default branch, which throws the out-of-sync failure.
            case ErrorCode.Success:
                goto default;
            case ErrorCode.KeyVerification:
                throw new CriticalWorkerFailureException(errorMessage.CorrelationId, partner.Name + " could not decrypt. " +
                                                                                     "Perform a new registration.");
            case ErrorCode.Authentication:
            case ErrorCode.Normalization:
                throw new CriticalWorkerFailureException(errorMessage.CorrelationId, partner.Name + " does not recognize service. " +
                                                                                     "Perform a new registration.");
            // Non-fatal: the message was already logged above, so only a pointer to it is added.
            case ErrorCode.Default:
                Logger.LogCritical(errorMessage.CorrelationId, partner, "The partner failed for unknown reasons. See previous critical error. ");
                break;
            case ErrorCode.IncompatibleVersion:
                throw new CriticalWorkerFailureException(errorMessage.CorrelationId,
                    partner.Name + " does not support connector services.");
            case ErrorCode.Deserialization:
                Logger.LogCritical(errorMessage.CorrelationId, partner.Name + " failed to deserialize the request.");
                break;
            // Any code not listed above is treated as a version mismatch and stops the worker.
            default:
                throw new CriticalWorkerFailureException(errorMessage.CorrelationId, partner.Name + "'s version are out of sync with the connector service.");
        }
    }

    /// <summary>
    /// Logs the partner's raw body, or a fallback text, followed by a summary. The summary depends
    /// on whether the body mentions "timed out", compared without regard to case.
    /// </summary>
    private async Task HandleUnknownErrorCode(HttpResponseMessage postResponse,
        TResponse executionResponseMessageItem)
    {
        var messageContent = await ContentAsStringOrEmpty(postResponse);
        if (string.IsNullOrEmpty(messageContent))
        {
            messageContent = "Failed to read error message from partner";
        }

        // Built only to carry the item's correlation id into the summary log below. It is not
        // thrown or returned.
        var errorMessage = new ErrorResponseMessage
        {
            CorrelationId = executionResponseMessageItem.CorrelationId,
            Code = ErrorCode.Default, Message = messageContent
        };
        Logger.LogCritical(executionResponseMessageItem.CorrelationId
            , executionResponseMessageItem.RequestContext.Partner.Name
            , messageContent);
        if (messageContent.Contains("timed out", StringComparison.OrdinalIgnoreCase))
        {
            Logger.LogCritical(errorMessage.CorrelationId
                , executionResponseMessageItem.RequestContext.Partner.Name +
                  " timed out waiting for the connector service response. See previous critical error.");
        }
        else
        {
            Logger.LogCritical(errorMessage.CorrelationId
                , executionResponseMessageItem.RequestContext.Partner.Name +
                  " experienced an unknown error. See previous critical error.");
        }
    }
}
