/*
 * Runs one synchronous request per HTTP call. The action checks that the queue accepts messages,
 * finds the partner and decrypts the posted message with the partner's private key. It then queues
 * the request with a semaphore and waits for that semaphore. Finally it takes the answer by its
 * synchronization id and returns it encrypted with the partner's public key. Derived controllers
 * fix the queue and message types.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Shared;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Controllers;

/// <summary>
/// Entry point where a partner posts an encrypted request for one queue: the request is queued,
/// the caller waits for its answer and gets it back encrypted with the partner's key.
/// </summary>
[ApiController]
[Route("api/[controller]")]
[Authorize(AuthenticationSchemes = "Flow6ServerAuthenticationHandler")]
public abstract class QueueEntryControllerBase<TQueueService, TRequest, TResponse, TMessageRequest, TMessageResponse> : ControllerBase
    where TQueueService : IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse>
    where TRequest : QueueItem<TMessageRequest>, new()
    where TResponse : QueueItem<TMessageResponse>
    where TMessageRequest : MessageBase
    where TMessageResponse : MessageBase
{
    private readonly TQueueService queueService;
    private readonly IPartnerRepository partnerRepository;
    private readonly IRequestContextFactory requestContextFactory;
    private readonly IEnvironmentService environmentService;
    private readonly IKnownTypeRepository knownTypeRepository;
    private readonly ILogger logger;

    protected QueueEntryControllerBase(TQueueService queueService, IPartnerRepository partnerRepository, IRequestContextFactory requestContextFactory,
        IEnvironmentService environmentService, IKnownTypeRepository knownTypeRepository, ILogger logger)
    {
        this.queueService = queueService;
        this.partnerRepository = partnerRepository;
        this.requestContextFactory = requestContextFactory;
        this.environmentService = environmentService;
        this.knownTypeRepository = knownTypeRepository;
        this.logger = logger;
    }

    /// <summary>
    /// Responds 503 when the queue refuses messages, 404 for an unknown partner, 408 when the
    /// caller cancels while waiting, and 200 with the encrypted answer otherwise.
    /// </summary>
    [HttpPost]
    [Route("{partnerId}")]
    [Produces("application/xml")]
    public async Task<IActionResult> EnqueueAndGetResponseOperation([FromRoute] Guid partnerId, [FromBody] ConnectorServiceMessage encryptedMessage, CancellationToken cancellationToken)
    {
        var queueStatus = queueService.GetQueueStatus();
        if (!queueStatus.AcceptsMessages)
            return StatusCode(503, queueStatus.StatusMessage);

        var partner = await partnerRepository.GetByIdAsync(partnerId, cancellationToken);
        if (partner == null)
            return NotFound();

        var messageRequest = encryptedMessage.GetPayload<TMessageRequest>(partner.PrivateKey, knownTypeRepository.KnownTypes);
        // The count starts at zero, so WaitAsync blocks until the signal handed to
        // AddSynchronousRequest is released; using disposes it on every exit.
        using var signal = new SemaphoreSlim(0);
        // A fresh SynchronizationId keys the answer fetched after the wait, and the context ties
        // the request to the partner and the call's token.
        var request = new TRequest
        {
            Message = messageRequest,
            SynchronizationId = environmentService.GuidService.NewGuid(),
            RequestContext = requestContextFactory.CreateContext(messageRequest.CorrelationId, partner, cancellationToken)
        };
        await queueService.AddSynchronousRequest(request, signal, cancellationToken);

        try
        {
            await signal.WaitAsync(cancellationToken);
        }
        catch (OperationCanceledException)
        {
            logger.LogError($"Partner '{partner.Name}' aborted request to '{HttpContext.Request.Path}'");
            return StatusCode(408);
        }

        // Runs only after the signal, so the answer is expected to be waiting under this
        // SynchronizationId.
        var messageResponse = (await queueService.DequeueSynchronousResponse(request.SynchronizationId, cancellationToken)).Message;
        // Stamped with the send time, overwriting whatever the handler set.
        messageResponse.CreationTime = environmentService.DateTimeService.UtcNow;
        // Trusted when the partner is forced trusted or the call came over HTTPS; a null
        // HttpContext counts as not HTTPS.
        var trusted = partner.ForceTrusted || (HttpContext?.Request.IsHttps ?? false);
        return Ok(ConnectorServiceMessage.CreateMessage(messageResponse, partner.PartnerPublicKey, trusted, knownTypeRepository.KnownTypes));
    }
}
