/*
 * Resolves a session token to a SessionDto, first from the shared MemoryCache.Default and
 * otherwise by asking the flow server over HTTP. A fetched session is filled with portal role ids,
 * flow role names and flow role ids from IUserService, then stored through Add under the same
 * token. Because the cache field is static, all instances see the same entries, and Clear removes
 * one token's entry.
 */
using ElbeRix.Portal.DTO.Session;
using ElbeRix.Portal.Services.Deserialization;
using ElbeRix.Portal.Services.Roles;
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Runtime.Caching;

namespace ElbeRix.Portal.Services.Session
{
    public class PortalSessionService
    {
        private static readonly ObjectCache _cache = MemoryCache.Default;
        private readonly IUserService _userService;

        public PortalSessionService(IUserService userService)
        {
            if (userService == null)
                throw new ArgumentNullException(nameof(userService));
            _userService = userService;
        }

        /// <summary>
        /// Gets the session from the cache, if there is no such object in the cache, does a flow rest request for session
        /// and adds it to the cache
        /// </summary>
        /// <param name="sessionToken"></param>
        /// <returns></returns>
        public SessionDto Get(string sessionToken)
        {
            // Looks up by the raw token string; a hit still has to pass the token check below
            // before it is returned.
            var cachedSession = _cache.Get(sessionToken);
            if (cachedSession != null)
            {
                var session = (SessionDto) cachedSession;
                // An entry whose Token differs from its cache key is evicted, and the session is
                // fetched again instead of being returned.
                if (sessionToken == session.Token.ToString())
                    return session;
                Clear(sessionToken);
            }

            using (var httpClient = new HttpClient())
            {
                var response = httpClient.GetAsync(ConfigurationManager.AppSettings["FlowServerAddress"] + string.Format("/api/Execution/GetSession?token={0}", sessionToken)).Result;
                // The HTTP call blocks on Result; EnsureSuccessStatusCode throws on a non-success
                // status, so nothing is cached and the exception reaches the caller.
                response.EnsureSuccessStatusCode();
                var sessionDto = SessionDtoSerializer.Deserialize(response.Content.ReadAsStringAsync().Result);
                sessionDto.UserRoles = _userService.GetPortalUserRoles(sessionDto.UserName, sessionDto.Environment).ToList();
                var userFlowRoles = _userService.GetFlowRoles(sessionDto.UserName, sessionDto.Environment).ToList();
                // Maps role id strings to role names; ToDictionary throws if two roles share an
                // id.
                sessionDto.FlowRoles = userFlowRoles.ToDictionary(roleViewModel => roleViewModel.Id.ToString(), roleViewModel => roleViewModel.Name);
                sessionDto.FlowUserRoles = _userService.GetFlowRoleIds(sessionDto.UserName, sessionDto.Environment).ToList();
                Add(sessionToken, sessionDto);
                return sessionDto;
            }
        }

        /// <summary>
        /// Adds current session
        /// </summary>
        /// <param name="sessionToken"></param>
        /// <param name="sessionDto"></param>
        public void Add(string sessionToken, SessionDto sessionDto)
        {
            // Set overwrites any existing entry for the token, and every cache read restarts the
            // 15-minute sliding window.
            _cache.Set(sessionToken, sessionDto, new CacheItemPolicy()
            {
                SlidingExpiration = TimeSpan.FromMinutes(15),
            });
        }

        /// <summary>
        /// Clears the current session
        /// </summary>
        /// <param name="sessionToken"></param>
        public void Clear(string sessionToken)
        {
            _cache.Remove(sessionToken);
        }
    }
}
