/*
 * Long-polls one partner endpoint over HTTP and turns each successful reply into a request queue
 * item. WaitForJob first checks whether the queue accepts messages. It then issues a GET and maps
 * transport failures, timeouts and status codes to one of two outcomes: a logged delay followed by
 * null, or a CriticalWorkerFailureException for fatal partner error codes. DoJob deserializes a
 * successful body with the partner's private key, attaches a request context that carries the
 * worker's token, and adds the item to the queue. One HttpClient, created and authorized in the
 * constructor, serves every poll.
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
/// Threaded runtime singleton for a given partner-endpoint.
/// </summary>
public abstract class HttpPollWorkerBase<TRequest, TResponse, TMessageRequest, TMessageResponse> : WorkerBase<HttpResponseMessage>
    where TRequest : QueueItem<TMessageRequest>, new()
    where TResponse : QueueItem<TMessageResponse>
    where TMessageRequest : MessageBase
    where TMessageResponse : MessageBase
{
    /// <summary>
    /// Queue that polled requests are added to; it is also asked before each poll whether more
    /// messages are accepted.
    /// </summary>
    private readonly IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> _queueService;
    /// <summary>
    /// Builds the per-request context that travels with each queued item.
    /// </summary>
    private readonly IRequestContextFactory _requestContextFactory;
    /// <summary>
    /// Known types passed to every payload deserialization, both for requests and for error
    /// replies.
    /// </summary>
    private readonly IKnownTypeRepository _knownTypeRepository;

    /// <summary>
    ///     The http client used to make all requests to the partner.
    /// </summary>
    protected readonly HttpClient HttpClient;

    /// <summary>
    ///     Default constructor. Sets up all necessary objects, including cancellation token.
    /// </summary>
    /// <param name="httpClientFactory"></param>
    /// <param name="queueService"></param>
    /// <param name="pollEndpoint"></param>
    /// <param name="environmentService"></param>
    /// <param name="requestContextFactory"></param>
    /// <param name="knownTypeRepository"></param>
    /// <param name="logger"></param>
    /// <param name="manager"></param>
    /// <param name="eventAggregator"></param>
    /// <param name="cancellationToken"></param>
    protected HttpPollWorkerBase(IHttpClientFactory httpClientFactory
        , IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> queueService, HttpEndpoint pollEndpoint
        , IEnvironmentService environmentService, IRequestContextFactory requestContextFactory
        , IKnownTypeRepository knownTypeRepository, ILogger logger, IWorkerManager manager
        , IEventAggregator eventAggregator, CancellationToken cancellationToken) : base(manager, eventAggregator
        , environmentService, logger, cancellationToken)
    {
        _queueService = queueService;
        _requestContextFactory = requestContextFactory;
        _knownTypeRepository = knownTypeRepository;

        // The endpoint must be assigned before the client setup below, which reads its timeout,
        // URL-independent authorization data and partner.
        Endpoint = pollEndpoint;

        // Linked to the caller's token, so cancelling either the caller's token or this worker's
        // own source stops the worker.
        CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // The client is created once and reused for every poll. Its Timeout bounds how long a
        // single long-poll GET may stay open before HttpClient raises TaskCanceledException.
        HttpClient = httpClientFactory.CreateClient();
        HttpClient.Timeout = Endpoint.PollTimeout;

        // Apply the desired type of authorization to the client
        Endpoint.Partner.HttpPoll.ApplyAuthorization(HttpClient, Endpoint);
    }

    /// <summary>
    ///     Conditionally get a job and return it. Returns null when idle.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    protected override async Task<HttpResponseMessage?> WaitForJob(CancellationToken cancellationToken)
    {
        // Back-pressure check: when the queue reports it cannot take messages, no GET is sent at
        // all.
        var queueStatus = _queueService.GetQueueStatus();
        if (!queueStatus.AcceptsMessages)
        {
            // The queue decides the wait. For example, a PreferredDelay of 30 seconds at 12:00:00
            // UTC logs "resume fetching messages at 12:00:30" and then sleeps 30 seconds.
            var delay = queueStatus.PreferredDelay;
            await LogErrorAndDelay(
                queueStatus.StatusMessage + ". Will resume fetching messages at " +
                (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(), delay,
                cancellationToken);
            return null;
        }

        HttpResponseMessage response;
        try
        {
            // Any response, including an error status, comes back here. Only transport-level
            // failures and timeouts or cancellation throw.
            response = await HttpClient.GetAsync(Endpoint.Url, cancellationToken);
        }
        catch (HttpRequestException httpCommEx)
        {
            // A connection-level failure such as DNS or a refused socket waits a fixed 90 seconds
            // before the next attempt.
            var delay = TimeSpan.FromSeconds(90);
            await LogErrorAndDelay(httpCommEx.Message + ". Will try again " +
                                   (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(),
                delay, cancellationToken);
            return null;
        }
        catch (TaskCanceledException tcEx)
        {
            // A timeout is logged as a warning only when the configured poll timeout exceeds 90
            // seconds. At or below that, an expired poll is treated as normal and the next poll
            // starts immediately with no delay.
            if (Endpoint.PollTimeout.TotalSeconds > 90)
            {
                Logger.LogWarning("Timeout reached. Not expected. " + tcEx.Message);
            }
            else
            {
                Logger.LogInformation(
                    "Timeout reached. Expected since timeout is shorter than expected Flow Server timeout of 90 seconds. " +
                    tcEx.Message);
            }

            return null;
        }

        switch (response.StatusCode)
        {
            // 204 means the long poll ended with nothing to deliver, so the loop polls again
            // without waiting.
            case HttpStatusCode.NoContent:
                Logger.LogTrace("Received 204 (No Content) from the partner");
                return null;

            case HttpStatusCode.NotFound:
            {
                var delay = TimeSpan.FromMinutes(5);
                await LogErrorAndDelay("Server not found. Will try again " +
                                       (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(),
                    delay, cancellationToken);
                return null;
            }

            case HttpStatusCode.ServiceUnavailable:
            {
                //The Partner is probably offline, check every 2 minutes if it is back online
                var delay = TimeSpan.FromMinutes(2);
                await LogErrorAndDelay("Service unavailable. Will try again " +
                                       (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(),
                    delay, cancellationToken);
                return null;
            }

            case HttpStatusCode.Forbidden:
            {
                //The Partner is online but there is a problem, check every 3 minutes if it is resolved

                var delay = TimeSpan.FromMinutes(3);
                await LogErrorAndDelay(
                    "403 from server. " + response.ReasonPhrase + ". Will try again " +
                    (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(), delay,
                    cancellationToken);
                return null;
            }

            // Status 575 carries a serialized ErrorResponseMessage. Its Code decides between
            // throwing a critical failure, a 10-minute wait, or falling through to the generic
            // error path below.
            case (HttpStatusCode)575:
            {
                var delay = TimeSpan.FromMinutes(3); //Default error code, long wait
                ErrorResponseMessage errorMessage;
                // If the error body cannot be read or deserialized, the default 3-minute wait
                // applies and no code-specific handling happens.
                try
                {
                    //Attempt to parse errorMessage
                    errorMessage
                        = ConnectorServiceMessage.DeserializePayloadFromStream<ErrorResponseMessage>(
                            await response.Content.ReadAsStreamAsync(cancellationToken), (string)Endpoint.Partner.PrivateKey,
                            _knownTypeRepository.KnownTypes);
                }
                catch
                {
                    await LogErrorAndDelay(
                        "575 from server. " + response.ReasonPhrase + ". Failed to get error message. Will try again " +
                        (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(), delay,
                        cancellationToken);
                    return null;
                }

                //Handle error
                Logger.LogCritical(errorMessage.Message);
                // KeyVerification, Authentication, Normalization and IncompatibleVersion are fatal
                // and throw. Default waits 10 minutes. Deserialization, and any code not listed,
                // leave the switch and continue to the non-success handling below.
                switch (errorMessage.Code)
                {
                    case ErrorCode.KeyVerification:
                        throw new CriticalWorkerFailureException(errorMessage.CorrelationId,
                            Endpoint.Partner.Name + " could not decrypt. Perform a new registration");
                    case ErrorCode.Authentication:
                    case ErrorCode.Normalization:
                        throw new CriticalWorkerFailureException(errorMessage.CorrelationId,
                            Endpoint.Partner.Name + " does not recognize service. Perform a new registration");
                    case ErrorCode.Default:
                    {
                        //No instructions exist for how to handle this it is a default error, back off for longer wait
                        delay = TimeSpan.FromMinutes(10);
                        Logger.LogCritical(
                            "Flow server failed for unknown reasons. Will try again " +
                            (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString());
                        // Unlike LogErrorAndDelay, this path does not record an error with the
                        // worker manager. It only logs and waits.
                        await Task.Delay(delay, cancellationToken);
                        return null;
                    }
                    case ErrorCode.IncompatibleVersion:
                        throw new CriticalWorkerFailureException(errorMessage.CorrelationId,
                            Endpoint.Partner.Name + " does not support connector services.");
                    case ErrorCode.Deserialization:
                        Logger.LogCritical("Flow server failed to deserialize the request.");
                        break;
                }

                // Reaching here means a 575 was not resolved above. Because 575 is not a success
                // status, the check below then applies its "timed out" test and the 3-minute
                // back-off.
                break;
            }
        }

        // Catches every non-2xx status not returned above, including a 575 that fell through. For
        // example, a 500 whose body contains "Timed Out" returns null at once, while a 502 with
        // any other body waits 3 minutes.
        if (!response.IsSuccessStatusCode)
        {
            try
            {
                //To handle no timeout error from POO.
                var res = await response.Content.ReadAsStringAsync(cancellationToken);
                // The match ignores case, so "timed out", "Timed Out" and "TIMED OUT" all end the
                // attempt without a delay.
                if (res.Contains("timed out", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            catch
            {
                //no operation, weren't able to read message or no message available
            }

            //Could be about anything. Back off for longer
            var delay = TimeSpan.FromMinutes(3);
            await LogErrorAndDelay(
                response.StatusCode.ToString() + " " + response.ReasonPhrase + ". Will try again " +
                (EnvironmentService.DateTimeService.UtcNow + delay).ToLongTimeString(), delay,
                cancellationToken);
            return null;
        }

        // Only a 2xx response other than 204 gets here, and it is the non-null job result.
        return response;
    }

    /// <summary>
    ///     Deserializes the polled request and adds it to the request queue.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    protected override async Task DoJob(HttpResponseMessage response, CancellationToken cancellationToken)
    {
        // The body stream is read once and deserialized with the partner's private key. A failure
        // here propagates out of DoJob and is not caught in this class.
        var message =
            ConnectorServiceMessage.DeserializePayloadFromStream<TMessageRequest>(
                await response.Content.ReadAsStreamAsync(cancellationToken), (string)Endpoint.Partner.PrivateKey,
                _knownTypeRepository.KnownTypes);

        Logger.LogInformation(message.CorrelationId, Endpoint.Partner, "New request");

        // Create the executions request message item.
        var item = _queueService;
        // Allowed by the new() constraint on TRequest. The message and context are filled in
        // before the item is queued.
        TRequest executionRequestMessageItem = new();
        executionRequestMessageItem.Message = message;

        // The item's context carries this job's token, so cancelling the worker also reaches later
        // processing of the queued request.
        executionRequestMessageItem.RequestContext = _requestContextFactory.CreateContext(message.CorrelationId,
            Endpoint.Partner, cancellationToken);

        await item.AddToRequestQueue(executionRequestMessageItem, cancellationToken);
    }

    /// <summary>
    /// Shared back-off helper. It logs critically, records the error with the manager without a
    /// correlation id, then sleeps. If the token is cancelled during the sleep, Task.Delay throws
    /// instead of returning.
    /// </summary>
    private async Task LogErrorAndDelay(string errorMessage, TimeSpan delay, CancellationToken cancellationToken)
    {
        Logger.LogCritical(Id, Endpoint.Partner, errorMessage);
        Manager.AddWorkerError(Id, Guid.Empty, Endpoint.Partner.Name + ": " + errorMessage);

        await Task.Delay(delay, cancellationToken);
    }
}
