/*
 * Admin-only GET endpoint that passes an ActivateHttpPollRequest for the partner in the route to
 * the partner management queue service and awaits its result. Failure becomes a 400 carrying the
 * error message; success becomes an empty 200.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

namespace Elberix.Connector.Service.Core.Areas.Partner.API.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler", Policy = "IsAdmin")]
public class RegisterHttpPollController : ControllerBase
{
    private readonly IPartnerManagementQueueService queueService;

    public RegisterHttpPollController(IPartnerManagementQueueService queueService)
    {
        this.queueService = queueService;
    }

    [HttpGet]
    [Route("{partnerId}")]
    public async Task<IActionResult> Get([FromRoute] Guid partnerId, CancellationToken token)
    {
        // The awaited call keeps the HTTP request open until a result arrives, with the request's
        // token passed along.
        var result = await queueService.EnqueueAndWaitForResponse(new ActivateHttpPollRequest
        {
            PartnerId = partnerId
        }, token);
        
        // ErrorMessage is returned as the 400 body as is; success carries no body.
        return result.HasFailed ? BadRequest(result.ErrorMessage) : Ok();
    }


}
