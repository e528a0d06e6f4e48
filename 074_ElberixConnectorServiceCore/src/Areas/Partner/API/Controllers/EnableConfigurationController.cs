/*
 * Admin-only HTTP endpoint that lets a partner use a configuration. It loads the partner through
 * the partner management queue service, checks that the configuration exists, turns on or adds the
 * matching authorization entry in the partner's list, and then writes the whole partner back. Both
 * lookups must pass before anything on the partner is changed, so an unknown partner or
 * configuration modifies nothing.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

namespace Elberix.Connector.Service.Core.Areas.Partner.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler", Policy = "IsAdmin")]
    public class EnableConfigurationController : ControllerBase
    {
        private readonly IPartnerManagementQueueService partnerManagementQueueService;
        private readonly IBasicConfigurationSupportService basicConfigurationSupportService;

        public EnableConfigurationController(IBasicConfigurationSupportService basicConfigurationSupportService,
            IPartnerManagementQueueService partnerManagementQueueService)
        {
            this.basicConfigurationSupportService = basicConfigurationSupportService;
            this.partnerManagementQueueService = partnerManagementQueueService;
        }

        [HttpPost]
        [Route("{partnerId}/{configId}")]
        public async Task<IActionResult> Get([FromRoute] Guid partnerId, [FromRoute] Guid configId, CancellationToken token)
        {
            // Check if partner exists
            var partner = await partnerManagementQueueService.GetPartnerById(partnerId, token);
            if (partner == null)
                return NotFound("Unknown partner");

            // Check so config exists
            if (!await basicConfigurationSupportService.ConfigurationExists(configId, token))
                return NotFound("Unknown config");

            // Fetch config authorization if exists
            var authorization =
                partner.ConfigurationAuthorizations.FirstOrDefault(c => c.ConfigurationId == configId);

            // Only the first entry with this configuration id is changed. Reusing that entry
            // instead of always adding a new one means enabling the same pair twice still leaves a
            // single entry with usage allowed.
            if (authorization != null)
                authorization.UsageAllowed = true;
            else
                partner.ConfigurationAuthorizations.Add(new ConfigurationAuthorization
                {ConfigurationId = configId, UsageAllowed = true});

            try
            {
                await partnerManagementQueueService.UpdatePartner(partner, token);
            }
            catch
            {
                // Any exception from the update, whatever its type, becomes a 400 response with a
                // fixed message, so the caller gets no detail of the cause.
                return BadRequest("Failed to update partner");
            }

            return Ok();
        }
    }
}
