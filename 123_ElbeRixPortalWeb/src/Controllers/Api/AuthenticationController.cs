/*
 * Signs a user in by posting their credentials to an external authentication endpoint, then adds
 * portal and flow roles from the user service to the returned session before caching it. The
 * session is cached under its token string, the same key SessionController uses to read it back.
 * Post keeps a fixed order: build the query, post the credentials, check the status, deserialize,
 * attach roles, store.
 */
using Newtonsoft.Json;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Deserialization;
using ElbeRix.Portal.Services.Session;
using ElbeRix.Portal.Web.Misc;
using ElbeRix.Portal.Web.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    public class AuthenticationController : ApiController
    {
        private readonly IUserService _userService;
        private readonly PortalSessionService _portalSessionService;

        public AuthenticationController(
            IUserService userService, 
            PortalSessionService portalSessionService)
        {
            if (userService == null)
                throw new ArgumentNullException("userService");
            if (portalSessionService == null)
                throw new ArgumentNullException("portalSessionService");

            _userService = userService;
            _portalSessionService = portalSessionService;
        }

        public async Task<DTO.Session.SessionDto> Post(AuthenticationViewModel authenticationViewModel)
        {
            using (var httpClient = new HttpClient())
            {
                // User name, environment and language travel as query parameters, while the
                // credentials go in the JSON body.
                var requestUri = string.Format(
                    "{0}?userName={1}&environment={2}&languageCode={3}",
                    WebConfiguration.FlowAuthenticationApiPath,
                    authenticationViewModel.UserName,
                    authenticationViewModel.Environment,
                    authenticationViewModel.Language);
                
                // The anonymous parameter is appended only when the flag is true; otherwise it is
                // left out.
                if (authenticationViewModel.Anonymous)
                {
                    requestUri = string.Format("{0}&anonymous=true", requestUri);
                }
                var credentialsContent = new StringContent(JsonConvert.SerializeObject(authenticationViewModel.Credentials), Encoding.UTF8, "application/json");
                var result = await httpClient.PostAsync(requestUri, credentialsContent);
                // A non-success status throws HttpRequestException here, so no session is
                // deserialized or stored.
                result.EnsureSuccessStatusCode();
                var sessionDto = SessionDtoSerializer.Deserialize(result.Content.ReadAsStringAsync().Result);
                sessionDto.UserRoles = _userService.GetPortalUserRoles(sessionDto.UserName, sessionDto.Environment).ToList();

                var richRoles = _userService.GetFlowRoles(sessionDto.UserName, sessionDto.Environment).ToList();
                // Each role's Id, as a string, becomes a key for its Name; for example, Id 7 named
                // Editor gives "7" → "Editor". Two roles with the same Id make ToDictionary throw.
                sessionDto.FlowRoles = richRoles.ToDictionary(roleViewModel => roleViewModel.Id.ToString(), roleViewModel => roleViewModel.Name);
                sessionDto.FlowUserRoles = _userService.GetFlowRoleIds(sessionDto.UserName, sessionDto.Environment).ToList();

                _portalSessionService.Add(sessionDto.Token.ToString(), sessionDto);
                return sessionDto;
            }
        }
    }
}
