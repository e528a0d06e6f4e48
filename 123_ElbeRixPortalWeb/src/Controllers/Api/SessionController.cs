/*
 * Returns the cached session stored under a token, the same string key AuthenticationController
 * uses when it adds the session after sign-in. This controller carries no
 * PortalSessionActionFilter.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using ElbeRix.Portal.DTO.Session;
using ElbeRix.Portal.Services.Session;
using ElbeRix.Portal.Web.Misc;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    public class SessionController : ApiController
    {
        private readonly PortalSessionService _portalSessionService;

        public SessionController(PortalSessionService portalSessionService)
        {
            if (portalSessionService == null)
                throw new ArgumentNullException("portalSessionService");
            _portalSessionService = portalSessionService;
        }

        public SessionDto GetSession(string sessionToken)
        {
            return _portalSessionService.Get(sessionToken);
        }
    }
}
