/*
 * Accepts posted queue runtime settings and hands them to the settings repository, answering with
 * the outcome of the update. A caller authenticated by any one of the three listed schemes may
 * call it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Queue.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "PartnerAuthenticationHandler,Flow6ServerAuthenticationHandler,BasicAuthenticationHandler")]
    public class QueueRuntimeSettingsController : ControllerBase
    {
        private readonly IQueueRuntimeSettingsRepository runtimeSettingsRepository;
        private readonly IRequestContextFactory requestContextFactory;
        
        public QueueRuntimeSettingsController(
            IQueueRuntimeSettingsRepository runtimeSettingsRepository, 
            IRequestContextFactory requestContextFactory)
        {
            this.runtimeSettingsRepository = runtimeSettingsRepository;
            this.requestContextFactory = requestContextFactory;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]QueueRuntimeSettings settings, CancellationToken token)
        {
            // Each request gets its own context from CreateInternalAdHocContext, and the
            // repository returns a row count that decides the response below.
            var rows = await runtimeSettingsRepository.UpdateRuntimeSettingsAsync(
                settings,
                requestContextFactory.CreateInternalAdHocContext(), token);

            // A count of 0, meaning nothing was updated, gives 404; any positive count gives 200
            // with no body.
            return rows > 0 ? Ok() : NotFound();
        }
    }
}
