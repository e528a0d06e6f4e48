/*
 * Builds an anonymous object from the current web session, serializes it to JSON and returns the
 * encrypted text as the body of GET /sessions.
 */
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Newtonsoft.Json;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal2.Session.Service.Services
{
    [Route("/sessions", "GET")]
    public class SessionRequest
    {
    }

    /// <summary>
    /// The session as Portal2 keeps it per sitting (its roles, whether it may administer, its external
    /// credentials and access token), encrypted with 056's ApiMessageService.
    /// </summary>
    public class SessionStackService : BaseService
    {
        private readonly IApiMessageService apiMessageService;

        public SessionStackService(ICacheDataProvider cacheDataProvider, IApiMessageService apiMessageService) : base(cacheDataProvider)
        {
            this.apiMessageService = apiMessageService;
        }

        public string Get(SessionRequest request)
        {
            var session = GetWebSession(GetCurrentContext());
            // The JSON properties are Roles, IsAdmin, ExternalCredentials and AccessToken; the
            // last is named after the member it projects. AccessToken is null when the Flow
            // session has no OpenID authentication info. IsAdmin is true for every access level
            // except Work.
            return apiMessageService.Encrypt(JsonConvert.SerializeObject(new
            {
                Roles = session.CurrentSharedSession.AllUserRoles,
                IsAdmin = session.AccessLevel != SharedAccessLevel.Work,
                ExternalCredentials = session.CurrentSharedSession.ExternalCredentials,
                session.CurrentFlowSession.OpenIdAuthenticationInfo?.AccessToken
            }));
        }
    }
}
