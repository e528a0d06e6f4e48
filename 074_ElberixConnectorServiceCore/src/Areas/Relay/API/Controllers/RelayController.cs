/*
 * Accepts an encrypted relay message from a partner, puts it on the relay queue as a synchronous
 * request, waits for a response, and returns that response encrypted for the same partner. A
 * semaphore created at zero is passed with the request. This method waits on it until it is
 * released, then dequeues the response by the request's synchronization id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Relay.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;

namespace Elberix.Connector.Service.Core.Areas.Relay.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Flow6ServerAuthenticationHandler")]
    public class RelayController : ControllerBase
    {
        private readonly IRelayQueueService queueService;
        private readonly IPartnerRepository partnerRepository;
        private readonly IRequestContextFactory requestContextFactory;
        private readonly IEnvironmentService environmentService;
        private readonly IKnownTypeRepository knownTypeRepository;
        private readonly ILogger<RelayController> logger;

        public RelayController(IRelayQueueService queueService, IPartnerRepository partnerRepository, IRequestContextFactory requestContextFactory, IEnvironmentService environmentService,
            IKnownTypeRepository knownTypeRepository, ILogger<RelayController> logger)
        {
            this.queueService = queueService;
            this.partnerRepository = partnerRepository;
            this.requestContextFactory = requestContextFactory;
            this.environmentService = environmentService;
            this.knownTypeRepository = knownTypeRepository;
            this.logger = logger;
        }

        [HttpPost]
        [Route("{partnerId}")]
        [Produces("application/xml")]
        public async Task<IActionResult> EnqueueAndGetResponseOperation([FromRoute] Guid partnerId, [FromBody] ConnectorServiceMessage encryptedMessage, CancellationToken cancellationToken)
        {
            // When the queue does not accept messages, the request is refused with 503 and the
            // queue's status message before any lookup or decryption.
            QueueStatus queueStatus = queueService.GetQueueStatus();
            if (!queueStatus.AcceptsMessages)
            {
                return StatusCode(503, queueStatus.StatusMessage);
            }

            var partner = await partnerRepository.GetByIdAsync(partnerId, cancellationToken);

            // We need to force decryption to lie about the contract of this interface...
            encryptedMessage.PayloadType = "NotRelayMessage ;)";
            // Decrypts with the partner's private key and resolves payload types against the
            // known-type list.
            var messageRequest = encryptedMessage.GetPayload<RelayMessage>(partner.PrivateKey, this.knownTypeRepository.KnownTypes);
 
            // Starts at zero, so the WaitAsync below blocks until the semaphore is released once.
            var mass = new SemaphoreSlim(0);
            try
            {
                // The new SynchronizationId is the key later used to dequeue this request's
                // response. The context carries the message's correlation id, the partner and the
                // request's cancellation token.
                var param = new RelayRequestQueueItem()
                {
                    Message = messageRequest,
                    SynchronizationId = this.environmentService.GuidService.NewGuid(),
                    RequestContext = this.requestContextFactory.CreateContext(messageRequest.CorrelationId, partner, cancellationToken)
                };

                await this.queueService.AddSynchronousRequest(param, mass, cancellationToken);


                try{
                    // Any exception from the wait, including cancellation when the caller
                    // disconnects, is logged with the partner name and path and ends the request
                    // with 408.
                    await mass.WaitAsync(cancellationToken);
                }catch{
                    logger.LogError($"Partner '{partner.Name}' aborted request to '{HttpContext.Request.Path}'");
                    return StatusCode(408);
                }

                var messageResponse = (await this.queueService.DequeueSynchronousResponse(param.SynchronizationId, cancellationToken)).Message;
                messageResponse.CreationTime = environmentService.DateTimeService.UtcNow;

                // With no HTTP context this counts as not HTTPS. The flag passed on is set when
                // the request came over HTTPS or the partner is ForceTrusted.
                var responsePermissionsOverride = HttpContext?.Request.IsHttps ?? false;
                var encryptedResponse = ConnectorServiceMessage.CreateMessage(messageResponse, partner.PartnerPublicKey, partner.ForceTrusted || responsePermissionsOverride, this.knownTypeRepository.KnownTypes);

                // Logs milliseconds from the request's creation time to the response stamp set
                // above, for example 1250 for one and a quarter seconds.
                logger.LogInformation("Duration: " + (messageResponse.CreationTime - messageRequest.CreationTime).TotalMilliseconds );
                return Ok(encryptedResponse);
            }
            finally
            {
                // The semaphore is disposed on every exit from the try, including the 408 return
                // and any exception.
                if(mass != null)
                {
                    mass.Dispose();
                }
                
            }
        }
    }
}
