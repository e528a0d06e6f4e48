/*
 * Accepts a POST to api/installationInfo and passes the posted Portal2 endpoint to the
 * installation info service's SendPortal2InfoToFlowHome. The caller gets no data back.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.InstallationInfo;
using Elberix.Flow.Client.Portal2.Web.Api.Models.InstallationInfo;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.InstallationInfo
{
    [Route("api/installationInfo")]
    public class InstallationInfoController : ControllerBase
    {
        private IInstallationInfoService InstallationInfoService { get; }

        public InstallationInfoController(IInstallationInfoService installationInfoService)
        {
            InstallationInfoService = installationInfoService;
        }

        [HttpPost]
        public void Post([FromBody] Portal2ToFlowHomeData request)
        {
            // Only Portal2Endpoint is read from the body.
            InstallationInfoService.SendPortal2InfoToFlowHome(request.Portal2Endpoint);
        }
    }
}
